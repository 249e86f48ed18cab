/*
 * Shows a collapsible list of category and name/value entries that a PropertyTableView draws, with
 * the table passing itself to that view. The entry collection reports adds, removes and clears
 * through the Intl methods, which attach or detach each entry's PropertyChanged handler and ask
 * for a repaint. Collapsing works only through each entry's DisplayState: a category owns the
 * property entries after it up to the next category. Between BeginInit and the matching EndInit no
 * repaint is requested, so a batch of adds causes one invalidation at the end.
 */
namespace BriveVik.Common.Controls.PropertyEditors
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using BriveVik.Common.Controls.PropertyEditors.PropertyTableInternals;

    /// <summary>
    /// Read-only table of name/value rows (<see cref="PropertyTableEntry"/>), grouped by category
    /// rows that can be collapsed. The rows are drawn by a <see cref="PropertyTableView"/>.
    /// </summary>
    public class PropertyTable : UserControl, ISupportInitialize
    {
        private readonly PropertyTableView m_view;
        /// <summary>
        /// This is the nesting depth of BeginInit calls; UpdateView does nothing while it is above
        /// zero.
        /// </summary>
        private int m_initCount;
        /// <summary>
        /// This is built lazily by BoldFont and disposed when the font changes or the table is
        /// disposed.
        /// </summary>
        private Font m_boldFont;

        public PropertyTable()
        {
            // The collection gets the table so that it can call the Intl methods below on every
            // change.
            this.Entries = new PropertyTableEntriesCollection(this);

            this.CategoryBackColor = SystemColors.Control;
            this.CategoryForeColor = SystemColors.ControlText;
            this.FocusedItemBackColor = SystemColors.Highlight;
            this.FocusedItemForeColor = SystemColors.HighlightText;
            this.ImageBorderColor = SystemColors.ControlDark;
            this.LineColor = SystemColors.ControlLight;

            this.m_view = new PropertyTableView();
            this.m_view.PropertyTable = this;
            this.m_view.Dock = DockStyle.Fill;
            // Clicks on the view reach View_ItemClick, which toggles categories.
            this.m_view.ItemClick += this.View_ItemClick;
            this.Controls.Add(this.m_view);
        }

        public PropertyTableEntriesCollection Entries { get; private set; }

        [Browsable(false)]
        public PropertyTableView View => this.m_view;

        public Color CategoryBackColor { get; set; }

        public Color CategoryForeColor { get; set; }

        public Color FocusedItemBackColor { get; set; }

        public Color FocusedItemForeColor { get; set; }

        public Color ImageBorderColor { get; set; }

        public Color LineColor { get; set; }

        /// <summary>
        /// Entries flagged Modified are drawn bold when this is set.
        /// </summary>
        [DefaultValue(false)]
        public bool ShowModifiedEntries { get; set; }

        public bool ShowModifications()
        {
            return this.ShowModifiedEntries;
        }

        /// <summary>
        /// The control's font in bold, made again when the font changes.
        /// </summary>
        public Font BoldFont
        {
            get
            {
                if (this.m_boldFont == null)
                {
                    // After OnFontChanged clears the field, the next read builds the bold font
                    // from the new Font.
                    this.m_boldFont = new Font(this.Font, FontStyle.Bold);
                }

                return this.m_boldFont;
            }
        }

        public Color GetDisabledTextColor()
        {
            return SystemColors.GrayText;
        }

        /// <summary>
        /// A category row can be collapsed when at least one property row follows before the next
        /// category.
        /// </summary>
        public bool IsItemExpandable(int index)
        {
            if (index < 0 || index >= this.Entries.Count)
            {
                return false;
            }

            if (this.Entries[index].Type != PropertyTableEntryTypes.Category)
            {
                return false;
            }

            // For entries [Cat A, Prop x, Cat B, Cat C], index 0 is expandable, index 2 is not
            // because a category follows it, and index 3 is not because it is last.
            return index + 1 < this.Entries.Count && this.Entries[index + 1].Type != PropertyTableEntryTypes.Category;
        }

        /// <summary>
        /// Collapses or expands the category row at index; its property rows are hidden or shown.
        /// </summary>
        public void SetExpanded(int index, bool expanded)
        {
            if (!this.IsItemExpandable(index))
            {
                return;
            }

            // Expanding sets the category and every one of its rows to Default, whatever state
            // each row had before.
            this.Entries[index].DisplayState = expanded ? DisplayStates.Default : DisplayStates.Collapsed;
            // The walk stops at the next category or at the end of the list, so only this
            // category's rows change.
            for (int i = index + 1; i < this.Entries.Count && this.Entries[i].Type != PropertyTableEntryTypes.Category; i++)
            {
                this.Entries[i].DisplayState = expanded ? DisplayStates.Default : DisplayStates.Hidden;
            }

            this.UpdateView();
        }

        #region ISupportInitialize

        public void BeginInit()
        {
            this.m_initCount++;
        }

        public void EndInit()
        {
            // The guard keeps an extra EndInit from driving the count below zero; the view is then
            // invalidated once the count reaches zero.
            if (this.m_initCount > 0)
            {
                this.m_initCount--;
            }

            this.UpdateView();
        }

        #endregion

        #region called by PropertyTableEntriesCollection

        internal void IntlAddEntry(PropertyTableEntry entry, int index)
        {
            // Any change of the entry, such as its DisplayState, repaints the view.
            entry.PropertyChanged += this.Entry_PropertyChanged;

            // A property row below a collapsed category starts hidden.
            if (entry.Type == PropertyTableEntryTypes.Property)
            {
                // The loop walks up to the nearest category above the insert point; for example,
                // inserting at 3 under a collapsed Cat at 1 adds the entry Hidden.
                for (int i = index - 1; i >= 0; i--)
                {
                    if (this.Entries[i].Type == PropertyTableEntryTypes.Category)
                    {
                        if (this.Entries[i].DisplayState == DisplayStates.Collapsed)
                        {
                            entry.DisplayState = DisplayStates.Hidden;
                        }

                        break;
                    }
                }
            }

            this.UpdateView();
        }

        internal void IntlClear(bool update)
        {
            // This only detaches the handlers, and with update false the caller skips the repaint.
            foreach (PropertyTableEntry entry in this.Entries.GetValues())
            {
                entry.PropertyChanged -= this.Entry_PropertyChanged;
            }

            if (update)
            {
                this.UpdateView();
            }
        }

        internal void IntlRemoveEntry(int index)
        {
            // This reads the entry still at index, so it has to run before that entry leaves the
            // collection, or the handler would be taken off whichever entry then sits there.
            this.Entries[index].PropertyChanged -= this.Entry_PropertyChanged;
            this.UpdateView();
        }

        #endregion

        private void Entry_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.UpdateView();
        }

        private void UpdateView()
        {
            // A view being torn down is not invalidated.
            if (this.m_initCount == 0 && !this.m_view.IsDisposing)
            {
                this.m_view.Invalidate();
            }
        }

        private void View_ItemClick(object sender, ItemMouseEventArgs e)
        {
            // A click left of the caption text (on the expander) toggles the category.
            if (e.DisplayPart == DisplayParts.PropertyNames && e.X < this.m_view.RowHeight && this.IsItemExpandable(e.ItemIndex))
            {
                // A collapsed category expands and any other collapses; with RowHeight 18, a click
                // at X 10 on a category caption toggles it, while one at X 30 does not.
                this.SetExpanded(e.ItemIndex, this.Entries[e.ItemIndex].DisplayState == DisplayStates.Collapsed);
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            // The field is cleared before base raises FontChanged, so handlers that read BoldFont
            // already get the new font.
            this.m_boldFont?.Dispose();
            this.m_boldFont = null;
            base.OnFontChanged(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The cached font is released only on explicit disposal, not on finalization.
                this.m_boldFont?.Dispose();
                this.m_boldFont = null;
            }

            base.Dispose(disposing);
        }
    }
}
