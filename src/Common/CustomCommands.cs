/*
 * Provides two shared RoutedCommand instances, which carry no handlers of their own.
 */
using System.Windows.Input;

namespace BlankApp.Common
{
    public static class CustomCommands
    {
        public static readonly ICommand IncreaseCommand = new RoutedCommand();
        public static readonly ICommand DecreaseCommand = new RoutedCommand();
    }
}
