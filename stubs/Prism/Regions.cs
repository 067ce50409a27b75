/*
 * Stand-in for Prism's region navigation contract (Prism.Regions): the callbacks a view model gets
 * when region navigation moves to or from its view.
 */
namespace Prism.Regions
{
    public class NavigationContext
    {
    }

    public interface INavigationAware
    {
        bool IsNavigationTarget(NavigationContext navigationContext);
        void OnNavigatedTo(NavigationContext navigationContext);
        void OnNavigatedFrom(NavigationContext navigationContext);
    }
}
