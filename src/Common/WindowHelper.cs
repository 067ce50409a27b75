/*
 * A window without the system frame covers the taskbar when maximised; keeping its maximum size to
 * the work area makes it maximise like a framed window.
 */
using System.Windows;

namespace BlankApp.Common
{
    public static class WindowHelper
    {
        public static void RepairWindowBehavior(Window window)
        {
            window.MaxWidth = SystemParameters.WorkArea.Width;
            window.MaxHeight = SystemParameters.WorkArea.Height;
        }
    }
}
