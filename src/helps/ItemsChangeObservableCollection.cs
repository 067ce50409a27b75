/*
 * An ObservableCollection that also raises ItemChanged, with the item as sender, whenever a
 * property of one of its items changes.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace BlankApp.helps
{
    public class ItemsChangeObservableCollection<T> : ObservableCollection<T> where T : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised with the changed item as sender and empty arguments, so handlers cannot tell
        /// which property changed.
        /// </summary>
        public event EventHandler ItemChanged;

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            // An item added twice is subscribed twice, so each change to it raises ItemChanged
            // twice until one copy is removed.
            item.PropertyChanged += Item_PropertyChanged;
        }

        protected override void SetItem(int index, T item)
        {
            // The outgoing item is unsubscribed first so that, once replaced, it no longer raises
            // ItemChanged.
            this[index].PropertyChanged -= Item_PropertyChanged;
            base.SetItem(index, item);
            item.PropertyChanged += Item_PropertyChanged;
        }

        protected override void RemoveItem(int index)
        {
            this[index].PropertyChanged -= Item_PropertyChanged;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            // Handlers come off before base.ClearItems, because after it the old items can no
            // longer be reached.
            foreach (T item in this)
            {
                item.PropertyChanged -= Item_PropertyChanged;
            }
            base.ClearItems();
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ItemChanged?.Invoke(sender, EventArgs.Empty);
        }
    }
}
