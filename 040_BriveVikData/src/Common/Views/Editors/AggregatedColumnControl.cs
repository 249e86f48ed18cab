/*
 * Shows a view's result columns as one horizontally scrolling row of AggregatedColumnItem panels
 * and tracks which one is selected. InitializeColumns rebuilds the row from the visible column
 * definitions of Host; AddColumnItem, RemoveSourceItem and RemoveInvalidColumns keep it in step as
 * columns are added or tables go away. Each item writes caption and grouping mode straight back
 * into its ColumnDefinition as they change. Selection is held here: items call SelectTable, and
 * the SelectedControl setter moves the highlight and raises SelectedControlChanged. Items leave
 * the row through RemoveItem, which clears the selection first when it points at them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common.UIElements;
using BriveVik.Data.Common.Specialized;

namespace BriveVik.Data.Common.Views.Editors
{
    /// <summary>
    /// The result columns of a view, side by side: one AggregatedColumnItem per visible column
    /// definition of the host, in the host's order. With ShowAggregation each column also shows how
    /// it is grouped or aggregated.
    /// </summary>
    public class AggregatedColumnControl : FlowLayoutPanel
    {
        private IViewEditorHost m_Host;
        private AggregatedColumnItem m_SelectedControl;
        private bool m_ShowAggregation;

        public AggregatedColumnControl()
        {
            FlowDirection = FlowDirection.LeftToRight;
            // No wrapping keeps all columns on one row; AutoScroll supplies the horizontal scroll
            // bar.
            WrapContents = false;
            AutoScroll = true;
            Descriptor = UITypeDescriptor.Default;
        }

        /// <summary>Raised when another column is selected, or none.</summary>
        public event EventHandler SelectedControlChanged;

        public UITypeDescriptor Descriptor { get; set; }

        public IViewEditorHost Host
        {
            get { return m_Host; }
            // Setting Host does not rebuild the items; InitializeColumns has to be called
            // afterwards.
            set { m_Host = value; }
        }

        public bool ShowAggregation
        {
            get { return m_ShowAggregation; }
            set
            {
                m_ShowAggregation = value;
                // Reaches existing items only; AddItem gives new items the current value itself.
                foreach (var item in ColumnItems)
                    item.ShowAggregation = value;
            }
        }

        public AggregatedColumnItem SelectedControl
        {
            get { return m_SelectedControl; }
            set
            {
                // Setting the already selected item again does nothing and raises no event.
                if (m_SelectedControl == value)
                    return;
                if (m_SelectedControl != null)
                    m_SelectedControl.Selected = false;
                m_SelectedControl = value;
                if (m_SelectedControl != null)
                    m_SelectedControl.Selected = true;
                // Raised once per change, also when the selection is cleared to null.
                SelectedControlChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public IEnumerable<AggregatedColumnItem> ColumnItems
        {
            // Returns a snapshot list, so callers can remove items from Controls while looping
            // over it, as InitializeColumns and the Remove methods do.
            get { return Controls.OfType<AggregatedColumnItem>().ToList(); }
        }

        /// <summary>
        /// Builds one item per visible column definition of the host.
        /// </summary>
        public void InitializeColumns()
        {
            SuspendLayout();
            try
            {
                // Clearing the selection first keeps a disposed item from staying selected and
                // raises the change event.
                SelectedControl = null;
                foreach (var item in ColumnItems)
                {
                    Controls.Remove(item);
                    item.Dispose();
                }
                // Without a host the row ends up empty; the finally block still resumes layout.
                if (m_Host == null)
                    return;
                // Hidden definitions get no item here, though AddColumnItem adds one for whatever
                // definition it is given.
                foreach (var def in m_Host.ColumnDefinitions.Where(d => d.Visible))
                    AddItem(def);
            }
            finally
            {
                ResumeLayout(true);
            }
        }

        public AggregatedColumnItem AddColumnItem(ColumnDefinition def)
        {
            // Returns the item already showing this definition, so repeated calls add no
            // duplicates.
            var existing = ColumnItems.FirstOrDefault(i => i.ColumnDefinition == def);
            if (existing != null)
                return existing;
            return AddItem(def);
        }

        private AggregatedColumnItem AddItem(ColumnDefinition def)
        {
            var item = new AggregatedColumnItem(this, def) { ShowAggregation = m_ShowAggregation };
            Controls.Add(item);
            return item;
        }

        /// <summary>
        /// Removes the columns that come from the given table.
        /// </summary>
        public void RemoveSourceItem(SourceItem sourceItem)
        {
            foreach (var item in ColumnItems.Where(i => i.ColumnDefinition.SourceItem == sourceItem))
                RemoveItem(item);
        }

        /// <summary>
        /// Removes the columns whose definition the host no longer holds.
        /// </summary>
        public void RemoveInvalidColumns()
        {
            if (m_Host == null)
                return;
            // Uses Contains on the host's list, so an item stays while its definition is present,
            // even if that definition is hidden.
            foreach (var item in ColumnItems.Where(i => !m_Host.ColumnDefinitions.Contains(i.ColumnDefinition)))
                RemoveItem(item);
        }

        internal void RemoveItem(AggregatedColumnItem item)
        {
            // Clearing the selection before disposing means SelectedControl never refers to a
            // removed item.
            if (item == SelectedControl)
                SelectedControl = null;
            Controls.Remove(item);
            item.Dispose();
        }

        /// <summary>
        /// Scrolls to the item; null scrolls to the start.
        /// </summary>
        public void ScrollColumnItemIntoView(AggregatedColumnItem item)
        {
            // Null resets the scroll position to the top-left corner.
            if (item == null)
                AutoScrollPosition = new Point(0, 0);
            else
                ScrollControlIntoView(item);
        }
    }

    /// <summary>
    /// One result column: its table, its caption (editable) and, with aggregation shown, its
    /// grouping or aggregation mode.
    /// </summary>
    public class AggregatedColumnItem : Panel
    {
        private readonly AggregatedColumnControl m_Owner;
        private readonly Label lblTable;
        private readonly TextBox txtCaption;
        private readonly ComboBox cmbMode;
        private bool m_Selected;

        internal AggregatedColumnItem(AggregatedColumnControl owner, ColumnDefinition def)
        {
            m_Owner = owner;
            ColumnDefinition = def;
            Width = 140;
            Height = 76;
            BorderStyle = BorderStyle.FixedSingle;
            Margin = new Padding(2);

            lblTable = new Label { Dock = DockStyle.Top, Height = 20, AutoEllipsis = true, TextAlign = ContentAlignment.MiddleLeft };
            // A definition without a source table shows an empty table label.
            lblTable.Text = def.SourceItem != null ? def.SourceItem.DataSourceCaption : string.Empty;
            // Falls back to the innermost column caption when the definition has none of its own.
            txtCaption = new TextBox { Dock = DockStyle.Top, Text = def.Caption ?? def.InnerMostColumnCaption };
            // Attached after the initial text is set, so building the item writes nothing back;
            // every later edit, even to empty text, becomes the Caption.
            txtCaption.TextChanged += (s, e) => ColumnDefinition.Caption = txtCaption.Text;
            cmbMode = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, FormattingEnabled = true };
            // The modes in their German texts.
            var modes = new GroupByModeTypeConverter();
            foreach (object mode in modes.Values)
                cmbMode.Items.Add(mode);
            // With FormattingEnabled the Format event replaces each entry's display text with the
            // converter's string, while the entry itself stays the mode value.
            cmbMode.Format += (s, e) => e.Value = modes.ConvertToString(e.ListItem);
            // Set before the change handler is attached, so the initial selection writes nothing
            // back.
            cmbMode.SelectedItem = def.GroupByMode;
            cmbMode.SelectedIndexChanged += (s, e) =>
            {
                // Only a GroupByMode entry is written back; a null selection leaves the definition
                // unchanged.
                if (cmbMode.SelectedItem is GroupByMode)
                    ColumnDefinition.GroupByMode = (GroupByMode)cmbMode.SelectedItem;
            };

            // Controls docked to the top are laid out last-added first, so the table label ends at
            // the top, then the caption, then the mode.
            Controls.Add(cmbMode);
            Controls.Add(txtCaption);
            Controls.Add(lblTable);

            // A click on the panel or label, or focus on the caption or mode, makes this item the
            // selected one.
            foreach (Control c in new Control[] { this, lblTable })
                c.MouseDown += (s, e) => SelectTable();
            txtCaption.Enter += (s, e) => SelectTable();
            cmbMode.Enter += (s, e) => SelectTable();
        }

        public ColumnDefinition ColumnDefinition { get; private set; }

        internal bool ShowAggregation
        {
            get { return cmbMode.Visible; }
            set { cmbMode.Visible = value; }
        }

        internal bool Selected
        {
            get { return m_Selected; }
            set
            {
                m_Selected = value;
                BackColor = value ? System.Drawing.SystemColors.Highlight : System.Drawing.SystemColors.Control;
                lblTable.ForeColor = value ? System.Drawing.SystemColors.HighlightText : System.Drawing.SystemColors.ControlText;
            }
        }

        /// <summary>
        /// Makes this column the selected one of its control.
        /// </summary>
        public void SelectTable()
        {
            m_Owner.SelectedControl = this;
        }

        /// <summary>
        /// Removes the column from the view and from the control.
        /// </summary>
        public void Delete()
        {
            // Removes the definition from the host first, when there is a host, then the item from
            // the row.
            m_Owner.Host?.RemoveColumnDefinition(ColumnDefinition);
            m_Owner.RemoveItem(this);
        }
    }
}
