/*
 * Gives a view the shared instance of a type from the application's container, so that a page or
 * panel binds to the same view model as the rest of the program:
 * DataContext="{common:Resolve {x:Type vm:MugViewModel}}".
 */
using Prism.Ioc;
using System;
using System.Windows.Markup;

namespace BlankApp.Common
{
    public class ResolveExtension : MarkupExtension
    {
        public Type Type { get; set; }

        public ResolveExtension(Type type)
        {
            Type = type;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return App.DefaultContainer.Resolve(Type);
        }
    }
}
