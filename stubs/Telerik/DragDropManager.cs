/*
 * Stand-in for Telerik's DragDropManager: the attached Drop and DragInitialize handlers that a
 * view wires in XAML. A drop handler makes the element accept drops and receives each WPF drop;
 * a drag-initialize handler is called once the left button has been pressed on the element and
 * the pointer has moved past the system drag distance, and then starts the drag itself.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Telerik.Windows.DragDrop
{
    public class DragEventArgs : EventArgs
    {
        public object Data { get; }

        public DragEventArgs(object data)
        {
            Data = data;
        }
    }

    public class DragInitializeEventArgs : EventArgs
    {
        public DragDropEffects AllowedEffects { get; set; }
        public object OriginalSource { get; }

        public DragInitializeEventArgs(object originalSource)
        {
            OriginalSource = originalSource;
        }
    }

    public delegate void DragEventHandler(object sender, DragEventArgs e);

    public delegate void DragInitializeEventHandler(object sender, DragInitializeEventArgs e);

    public static class DragDropManager
    {
        public static void AddDropHandler(DependencyObject element, DragEventHandler handler)
        {
            UIElement target = (UIElement)element;
            target.AllowDrop = true;
            target.Drop += (s, e) => handler(s, new DragEventArgs(e.Data));
        }

        public static void AddDragInitializeHandler(DependencyObject element, DragInitializeEventHandler handler)
        {
            UIElement source = (UIElement)element;
            Point? start = null;
            source.PreviewMouseLeftButtonDown += (s, e) => start = e.GetPosition(source);
            source.PreviewMouseLeftButtonUp += (s, e) => start = null;
            source.PreviewMouseMove += (s, e) =>
            {
                if (start == null || e.LeftButton != MouseButtonState.Pressed) return;
                Vector moved = e.GetPosition(source) - start.Value;
                if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance) return;
                start = null;
                handler(source, new DragInitializeEventArgs(e.OriginalSource));
            };
        }
    }
}
