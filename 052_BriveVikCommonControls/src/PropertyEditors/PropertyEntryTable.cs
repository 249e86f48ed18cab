/*
 * Supplies the support types for a property table control: flag helpers for DisplayStyles,
 * argument objects for entry paint and mouse events, and a collection of PropertyTableEntry
 * objects tied to its owning PropertyTable. Every Add, Insert, indexer set, AddRange, Remove and
 * Clear on the collection calls the table's IntlAddEntry, IntlRemoveEntry or IntlClear with the
 * affected entry or index. The collection changes InnerList directly and raises the CollectionBase
 * hooks itself, so the order of list change and notification matters. AddRange brackets its
 * notifications in the table's BeginInit and EndInit.
 */
namespace BriveVik.Common.Controls.PropertyEditors
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;

    public static class DisplayStylesExtensions
    {
        public static bool IsFlagSet(this DisplayStyles s, DisplayStyles flag)
        {
            // True only when every bit of flag is present in s, so a combined flag needs all its
            // bits; a zero flag always yields true.
            return (s & flag) == flag;
        }

        public static DisplayStyles SetFlag(this DisplayStyles s, DisplayStyles flag, bool b)
        {
            if (b)
            {
                return s | flag;
            }

            // Clears only the bits of flag and leaves every other bit of s as it was.
            return s & ~flag;
        }
    }


    public class PaintEntryEventArgs
    {
        internal PaintEntryEventArgs(Graphics graphics, int propertyIndex, ItemBounds bounds, bool hovered, DisplayParts displayPart)
        {
            this.Graphics = graphics;
            this.DisplayPart = displayPart;
            this.PropertyIndex = propertyIndex;
            // Starts true, so default painting goes on unless a handler sets it to false.
            this.ContinueDefaultPaint = true;
            this.Bounds = bounds;
            this.Hovered = hovered;
        }

        public Graphics Graphics { get; private set; }

        public DisplayParts DisplayPart { get; private set; }

        public int PropertyIndex { get; private set; }

        public ItemBounds Bounds { get; private set; }

        public bool Hovered { get; private set; }

        public Rectangle LayoutRect { get; set; }

        public bool ContinueDefaultPaint { get; set; }
    }


    public class ItemBounds
    {
        public ItemBounds(Rectangle background, Rectangle text)
        {
            this.Background = background;
            this.Text = text;
        }

        public Rectangle Background { get; private set; }

        public Rectangle Text { get; private set; }
    }


    public class ItemMouseEventArgs : MouseEventArgs
    {
        /// <summary>
        /// Called each time ItemBounds is read rather than once at construction; a null delegate
        /// makes ItemBounds return Rectangle.Empty.
        /// </summary>
        private Func<Rectangle> _itemBoundsDelegate;

        public ItemMouseEventArgs(MouseEventArgs e, int itemIndex, Func<Rectangle> itemBoundsDelegate, DisplayParts displayPart) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
            this.ItemIndex = itemIndex;
            this._itemBoundsDelegate = itemBoundsDelegate;
            this.DisplayPart = displayPart;
        }

        public int ItemIndex { get; private set; }

        public Rectangle ItemBounds
        {
            get
            {
                if (this._itemBoundsDelegate != null)
                {
                    return this._itemBoundsDelegate();
                }

                return Rectangle.Empty;
            }
        }

        public DisplayParts DisplayPart { get; private set; }
    }

    public class PropertyTableEntriesCollection : CollectionBase
    {
        internal PropertyTableEntriesCollection(PropertyTable pt)
        {
            this.PropertyTable = pt;
        }

        private PropertyTable PropertyTable { get; set; }

        public PropertyTableEntry Add(PropertyTableEntry si)
        {
            // Duplicates, found by Contains, are ignored: the same instance comes back and the
            // table is not notified.
            if (this.InnerList.Contains(si))
            {
                return si;
            }

            this.InnerList.Add(si);
            // InnerList bypasses the CollectionBase hooks, so OnInsert is raised by hand with the
            // new last index.
            this.OnInsert(this.InnerList.Count - 1, si);
            return si;
        }

        public PropertyTableEntry Insert(int index, PropertyTableEntry si)
        {
            if (this.InnerList.Contains(si))
            {
                return si;
            }

            this.InnerList.Insert(index, si);
            this.OnInsert(index, si);
            return si;
        }

        public void Remove(PropertyTableEntry si)
        {
            var index = this.InnerList.IndexOf(si);
            if (index < 0)
            {
                return;
            }

            // OnRemove must run while the entry is still in InnerList, because it looks the index
            // up again and would get -1 afterwards, skipping the table notification.
            this.OnRemove(index, si);
            this.InnerList.Remove(si);
        }

        /// <summary>
        /// Typed enumeration, so foreach yields PropertyTableEntry.
        /// </summary>
        public new System.Collections.Generic.IEnumerator<PropertyTableEntry> GetEnumerator()
        {
            // Reads InnerList directly, so changing the collection during a foreach makes the
            // ArrayList enumerator throw InvalidOperationException.
            foreach (PropertyTableEntry entry in this.InnerList)
            {
                yield return entry;
            }
        }

        public PropertyTableEntry this[int i]
        {
            get { return (PropertyTableEntry)this.InnerList[i]; }
            set
            {
                // A set is a removal of the old entry followed by an insertion of the new one at
                // the same index.
                this.OnRemove(i, this.InnerList[i]);
                this.InnerList[i] = value;
                this.OnInsert(i, value);
            }
        }

        public void AddRange(PropertyTableEntry[] si)
        {
            // Captured before adding so each new entry gets index start + i; with 3 entries
            // already present, adding 2 gives indices 3 and 4.
            int start = this.Count;
            this.PropertyTable.BeginInit();
            try
            {
                this.InnerList.AddRange(si);
                for (int i = 0; i < si.Length; i++)
                {
                    this.OnInsert(start + i, si[i]);
                }
            }
            finally
            {
                // In finally, so EndInit still runs when an OnInsert call throws partway through.
                this.PropertyTable.EndInit();
            }
        }

        public PropertyTableEntry[] GetValues()
        {
            var values = new PropertyTableEntry[this.InnerList.Count];
            // Returns a separate array, so later adds or removals leave it unchanged.
            this.InnerList.CopyTo(0, values, 0, this.InnerList.Count);
            return values;
        }

        protected override void OnInsert(int index, object value)
        {
            base.OnInsert(index, value);
            this.PropertyTable.IntlAddEntry((PropertyTableEntry)value, index);
        }

        protected override void OnClear()
        {
            base.OnClear();
            this.PropertyTable.IntlClear(true);
        }

        protected override void OnRemove(int index, object value)
        {
            base.OnRemove(index, value);
            // The passed index is ignored; the position is found again by IndexOf on the entry
            // itself.
            var realIndex = this.InnerList.IndexOf((PropertyTableEntry)value);
            if (realIndex >= 0)
            {
                this.PropertyTable.IntlRemoveEntry(realIndex);
            }
        }
    }
}
