/*
 * An ordered list of grid items bound to one SettingsGrid. Every add, insert, replace, range add,
 * remove and clear is forwarded to the grid's internal add, remove and clear methods, so the
 * grid's items follow the list. Add and Insert ignore an item that is already present, while
 * AddRange and the indexer setter do no such check. Removal finds the item's position in the
 * grid's InsertedGridItems rather than reusing the list index. ValuesEditEventArgs is a
 * cancellable carrier for a value being edited.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Common.Controls.PropertyEditors {
    public class ValuesEditEventArgs : System.ComponentModel.CancelEventArgs {
        internal ValuesEditEventArgs(object currentValue) {
            this.Value = currentValue;
        }

        public object Value { set; get; }
    }

    public class SettingsGridItemCollection : System.Collections.CollectionBase {

        /// <summary>
        /// The grid must be non-null, because every insert, remove and clear notification
        /// dereferences it.
        /// </summary>
        internal SettingsGridItemCollection(SettingsGrid sg) {
            this.SettingsGrid = sg;
        }

        private SettingsGrid SettingsGrid { get; set; }

        /// <summary>
        /// A duplicate returns at once without notifying the grid, and the same item is returned in
        /// both cases.
        /// </summary>
        public SettingsGridItem Add(SettingsGridItem si) {
            if (this.InnerList.Contains(si)) {
                return si;
            }
            this.InnerList.Add(si);
            // Writing InnerList directly skips CollectionBase's hooks, so the grid is notified by
            // hand with the new last index.
            OnInsert(this.InnerList.Count - 1, si);
            return si;
        }

        public SettingsGridItem Insert(int index, SettingsGridItem si) {
            if (this.InnerList.Contains(si)) {
                return si;
            }
            this.InnerList.Insert(index, si);
            OnInsert(index, si);
            return si;
        }

        public void Remove(SettingsGridItem si) {
            int index = this.IndexOf(si);
            if (index < 0) {
                return;
            }
            // The index is taken before removal so that the notification can still report where
            // the item was.
            this.InnerList.Remove(si);
            OnRemove(index, si);
        }

        public SettingsGridItem this[int i] {
            get {
                return (SettingsGridItem)InnerList[i];
            }
            set {
                // Replacing an item writes InnerList directly, so the grid is told about the
                // swap by hand.
                var old = (SettingsGridItem)InnerList[i];
                InnerList[i] = value;
                OnRemove(i, old);
                OnInsert(i, value);
            }
        }

        /// <summary>
        /// BeginInit and EndInit bracket the batch, and EndInit runs even if a notification throws.
        /// Indexes start at the old Count: with 3 items present and 2 added, the grid is told about
        /// indexes 3 and 4.
        /// </summary>
        public void AddRange(SettingsGridItem[] si) {
            var index = this.Count;
            SettingsGrid.BeginInit();
            try {
                this.InnerList.AddRange(si);
                for (int i = 0; i < si.Length; i++) {
                    OnInsert(index + i, si[i]);
                }
            } finally {
                SettingsGrid.EndInit();
            }
        }

        public int IndexOf(SettingsGridItem si) {
            return this.InnerList.IndexOf(si);
        }

        /// <summary>
        /// Returns a snapshot array, so changing the array does not change the collection.
        /// </summary>
        public SettingsGridItem[] GetValues() {
            var sia = new SettingsGridItem[this.InnerList.Count];
            this.InnerList.CopyTo(0, sia, 0, this.InnerList.Count);
            return sia;
        }

        /// <summary>
        /// CollectionBase's own IList.Add and Insert also call this, and on those paths it runs
        /// before the item is stored.
        /// </summary>
        protected override void OnInsert(int index, Object value) {
            base.OnInsert(index, value);
            this.SettingsGrid.IntlAddGridItem((SettingsGridItem)value, index);
        }

        /// <summary>
        /// CollectionBase.Clear calls this before emptying the inner list, and the grid is cleared
        /// too.
        /// </summary>
        protected override void OnClear() {
            base.OnClear();
            this.SettingsGrid.IntlClearGridItems();
        }

        /// <summary>
        /// The grid's own position for the item is used, and nothing is sent if the grid does not
        /// hold it.
        /// </summary>
        protected override void OnRemove(int index, Object value) {
            base.OnRemove(index, value);
            var itemIndex = this.SettingsGrid.InsertedGridItems.IndexOf((SettingsGridItem)value);
            if (itemIndex >= 0) {
                this.SettingsGrid.IntlRemoveGridItem(itemIndex);
            }
        }
    }
}
