/*
 * Joins a page to the menu: the page's action runs each time the menu entry whose NameSpace is the
 * page's key is published on UpdateParametersEvent.
 */
using BlankApp.Events;
using BlankApp.Models;
using Prism.Events;
using System;

namespace BlankApp.Common
{
    public static class Extensions
    {
        public static void UpdateControlRegion(this IEventAggregator aggregator, Action<MenuModel> action, string viewName)
        {
            aggregator.GetEvent<UpdateParametersEvent>().Subscribe(model =>
            {
                if (model?.NameSpace == viewName)
                {
                    action(model);
                }
            });
        }
    }

    /// <summary>
    /// A view model that builds its content once its window exists.
    /// </summary>
    public interface IConfigureService
    {
        void Configure();
    }
}
