/*
 * Keeps an existing selection when an already selected item is clicked, by creating item
 * containers that hold back the press until the button is released. A single press on a selected
 * item only sets a flag. The release then runs the normal press handling followed by the release
 * handling, and leaving the item first drops the pending press.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

namespace BlankApp.CustomControl
{
    public class ListBoxEx : ListBox
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            // Every generated container is a ListBoxItemEx, so all items get the deferred click.
            return new ListBoxItemEx();
        }

        private class ListBoxItemEx : ListBoxItem
        {
            private bool _deferSelection = false;

            protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
            {
                // Double clicks and presses on unselected items go to the base handler at once, so
                // ordinary selection still happens on press.
                if (e.ClickCount == 1 && IsSelected)
                {
                    _deferSelection = true;
                }
                else
                    base.OnMouseLeftButtonDown(e);
            }

            protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
            {
                if (_deferSelection)
                {
                    try
                    {
                        // Runs the held-back press with the release's arguments, so the selection
                        // change happens on release; finally clears the flag even if that call
                        // throws.
                        base.OnMouseLeftButtonDown(e);
                    }
                    finally
                    {
                        _deferSelection = false;
                    }
                }
                base.OnMouseLeftButtonUp(e);
            }

            protected override void OnMouseLeave(MouseEventArgs e)
            {
                // Leaving the item while the button is down, as when starting a drag, cancels the
                // pending press, so the selection stays as it was.
                _deferSelection = false;
                base.OnMouseLeave(e);
            }
        }

    }
}
