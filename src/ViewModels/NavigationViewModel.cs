/*
 * Base Prism view model whose IsNavigationTarget always returns true, so the region reuses an
 * existing instance; the navigated-to and navigated-from hooks are empty virtual methods for
 * subclasses to override.
 */
using Prism.Mvvm;
using Prism.Regions;

namespace BlankApp.ViewModels
{
    public class NavigationViewModel : BindableBase, INavigationAware
    {
        #region 构造函数
        public NavigationViewModel()
        {
        }
        #endregion
        public virtual bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public virtual void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }

        public virtual void OnNavigatedTo(NavigationContext navigationContext)
        {
        }
    }
}
