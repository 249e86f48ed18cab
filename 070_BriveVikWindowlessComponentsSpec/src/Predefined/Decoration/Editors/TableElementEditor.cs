/*
 * Shows an editing overlay for a table element inside the element's host control.
 * InitializeEditingControl checks the element, fills a DataGridView with header texts and
 * formatted cell values taken from the element's child cells, and moves both this control and its
 * toolbar into the host. UpdateControlPosition places the overlay over the element's root bounds
 * and aligns the grid with the top-left cell, and ClipView sets the grid's clip width from its
 * visible columns. Grid events write back into the model: a sort is applied to the element's data
 * source, and a column width change is converted to model units and stored on the column.
 * m_bInitializing mutes both handlers while the grid is rebuilt.
 */
using System; 
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using BriveVik.Drawing.Winforms;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents.Special.Predefined.Table;
using BriveVik.Data.Common;
using LinqExtensions=System.Linq.Enumerable;
using BriveVik.Common.Graphics;
using System.ComponentModel;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration.Editors.Controls;
using BriveVik.WindowlessComponents.Special.Properties;
using BriveVik.WindowlessComponents.Editor;
using BriveVik.WindowlessComponents;
using BriveVik.Services;
using BriveVik.Common.ComponentModel;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration.Editors
{
    [ToolboxItem(false)]
    public partial class TableElementEditor : BaseWindowlessComponentEditorControl, IWindowlessComponentEditingControl
    {
        /// <summary>
        /// Element being edited; set by InitializeEditingControl and cleared by
        /// DetachEditingControl. Most members dereference it without a null check, so they are only
        /// valid between those two calls.
        /// </summary>
        private TableElement m_Wc;
        /// <summary>
        /// True while InitializeEditingControl rebuilds the grid, so that Sorted and
        /// ColumnWidthChanged raised by clearing and adding columns are not written back to the
        /// model.
        /// </summary>
        private bool m_bInitializing;
        /// <summary>
        /// Bounds last computed by UpdateControlPosition and exposed through
        /// EditingControlRectangle.
        /// </summary>
        private Drawing.Rectangle m_EditingControlRectangle;
        private bool m_EditingControlValueChanged;

        public TableElementEditor()
        {
            InitializeComponent();

            // WinForms rejects a transparent BackColor unless SupportsTransparentBackColor is
            // enabled first, so this order is required.
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.BackColor = System.Drawing.Color.Transparent;

            // Subscribed once for the control's lifetime; the handlers rely on m_bInitializing
            // instead of unsubscribing during refills.
            this.dataGridView1.Sorted += this.dataGridView1_Sorted;
            this.dataGridView1.ColumnWidthChanged += this.dataGridView1_ColumnWidthChanged;

            this.dataGridView1.DefaultDataError();
        }

        protected ToolStrip ToolStrip
        {
            get
            {
                return toolStrip1;
            }
        }

        private void dataGridView1_Sorted(object sender, EventArgs e)
        {
            // Ignores sorts raised during a refill and sorts that leave no sorted column.
            if (m_bInitializing)
                return;

            if (this.dataGridView1.SortedColumn == null)
                return;

            // Elements without a data source keep only the grid's own row order.
            IDataSource ds = this.m_Wc.DataSource.ToDataSource();
            if (ds == null)
                return;

            // FillGrid names each grid column after its property descriptor, so the sorted
            // column's Name finds the matching property; the casts require the data source to
            // implement both ITypedList and IBindingList.
            PropertyDescriptor sortProperty =
                ((ITypedList)ds).GetItemProperties(null)[this.dataGridView1.SortedColumn.Name];

            ((IBindingList)ds).ApplySort(sortProperty, this.dataGridView1.SortOrder == SortOrder.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending);

            // Makes the element pick up the reordered rows.
            m_Wc.InvalidateDataSource();
        }

        private int GetWidened(int calculatedWidth)
        {
            // Adds a fixed 100 pixels, e.g. 250 becomes 350.
            return calculatedWidth + 100;
        }

        private int GetSumWidth()
        {
            // Sums only visible columns, e.g. widths 80, 120 and a hidden 60 give 200.
            int sum = 0;
            foreach (DataGridViewColumn col in this.dataGridView1.Columns)
            {
                if (col.Visible)
                    sum += col.Width;
            }
            return sum;
        }

        private void dataGridView1_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            if (m_bInitializing)
                return;
            // Width changes are recorded only when the host supports component actions; otherwise
            // the change stays in the grid.
            IInteractiveWindowlessHost h = m_Wc.Control as IInteractiveWindowlessHost;
            if (h == null)
                return;

            // The action is opened with the element caption and always closed in the finally
            // block, even if storing the width throws.
            h.BeginComponentAction(string.Format(Resources.AenderungAn0, m_Wc.Caption));
            try
            {
                // Grid width is in screen pixels; the inverse composite transform turns it into
                // model units before it is stored.
                float w = e.Column.Width;

                //in Modellkoordinaten umrechnen
                w = m_Wc.InverseCompositeTransform.TransformSize(w);

                //Prüfen ob Column eine ColumnPropertyDescriptor hat. Ist das nicht der Fall, wurde die Column durch das Sortieren erzeugt. Wir speichern den Wert hier nicht. Ansonsten ist die Column stattdessen verschwunden.
                if (this.m_Wc.GetColumnPropertyDescriptor(e.Column.Index) is ColumnPropertyDescriptor cpd && cpd.Column != null)
                {
                    //DataSource columns können maximal die Größe haben, die sie auch tatsächlich auf dem Bildschirm einnehmen. D.h. die Breite wird indirekt festgelegt.
                    m_Wc.ColumnSizeMode = ColumnSizeModes.UserDefined;

                    // Stored on the column's extended properties with a default of 0f; switching
                    // ColumnSizeMode to UserDefined first makes the element use this value.
                    cpd.Column.ExtendedProperties["CustomTableElementColumnSize", 0f] = w;
                    m_Wc.InvalidateDataSource();
                    // Grid width is reset to the visible column sum plus 100, e.g. 80 + 120 gives
                    // 300.
                    this.dataGridView1.Width = this.GetWidened(GetSumWidth());

                    this.UpdateControlPosition();
                }
                // Runs even when no width was stored.
                this.ClipView();
                this.dataGridView1.Refresh();
            }
            finally
            {
                h.EndComponentAction();
            }

        }

        public TableElement TableElement { get { return m_Wc; } }

        #region IWindowlessComponentEditingControl Members

        public bool InitializeEditingControl(WindowlessComponent wc, Drawing.Point activationPoint)
        {
            // Type and host checks throw; a null or deleted element only returns false and leaves
            // the editor untouched.
            if (!(wc is TableElement))
                throw new InvalidOperationException("Element ist kein EMTextElement");
            if (!(wc.Control is Control))
                throw new InvalidOperationException("Host ist kein Control");
            if (wc.IsNullOrDeleted())
                return false;

            Services.Telemetry.LogAction("InitializeEditingControl", new Dictionary<string, string>()
            {
                { "Type", this.GetType().FullName }
            }, null);


            m_Wc = (TableElement)wc;

            // The grid is shown only if the table is not transposed and the on-screen font size is
            // above 4; e.g. font size 10 at scale 0.4 gives 4, which hides the grid.
            bool b = true;
            b &= !m_Wc.Transponieren;
            b &= this.GetGridFontSize() > 4f; //bei sehr kleiner Schrift sind Bearbeitungsnamen nicht mehr lesbar


            // Set before Columns.Clear so the resulting events are ignored.
            m_bInitializing = true;
            this.dataGridView1.Columns.Clear();

            this.dataGridView1.Visible = b;
            this.FillGrid();

            Control parent = (Control)m_Wc.Control;
            parent.Controls.Add(this);
            Cursor = this.EditingControlCursor;
            // The toolbar is placed above the overlay, outside its bounds, so it is re-parented to
            // the host to stay visible there.
            Controls.Remove(this.toolStrip1); //die Werkzeugleiste gehört als Child des Hosts
            parent.Controls.Add(this.toolStrip1);
            toolStrip1.Cursor = this.EditingControlCursor;
            UpdateControlPosition();
            UpdateToolbar();
            this.Focus();
            this.dataGridView1.Focus();

            // A fresh editing session starts unchanged; both flags are reset only after all setup
            // is done.
            m_EditingControlValueChanged = false;
            m_bInitializing = false;
            return true;
        }

        private float GetGridFontSize()
        {
            // Without an element this returns 4, which fails the > 4 check in
            // InitializeEditingControl.
            if (this.m_Wc == null)
                return 4f;

            return this.m_Wc.CompositeTransform.TransformSize(this.m_Wc.Font.Size);
        }

        private void FillGrid()
        {
            if (m_Wc == null)
                return;

            this.dataGridView1.ColumnHeadersHeightSizeMode =
                DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            // Base width is the element's outer bounds on screen; the grid is then widened by 100
            // pixels.
            int calculatedWidth = (int)m_Wc.Location.Transform(m_Wc.OuterCompositeTransform).Bounds.Width;
            this.dataGridView1.Width = GetWidened(calculatedWidth);
            // Grid font is 90% of the on-screen element font in pixels, e.g. 20 becomes 18.
            this.dataGridView1.Font = new Font(m_Wc.Font.FontFamily.Name,
                                               GetGridFontSize() * 0.9f,
                                               (System.Drawing.FontStyle)m_Wc.Font.Style,
                                               GraphicsUnit.Pixel);

            // WinForms ignores ColumnHeadersDefaultCellStyle.BackColor while header visual styles
            // are enabled.
            this.dataGridView1.EnableHeadersVisualStyles = false;
            this.dataGridView1.ColumnHeadersDefaultCellStyle.Alignment =
                DataGridViewContentAlignment.MiddleCenter;
            this.dataGridView1.ColumnHeadersDefaultCellStyle.Padding = new Padding(0);
            this.dataGridView1.DefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(CommonBrush.GetRepresentativeColor(m_Wc.CellBrush).ToArgb());
            // Selection uses the same color as normal cells, so selected cells look unselected.
            this.dataGridView1.DefaultCellStyle.SelectionBackColor =
                this.dataGridView1.DefaultCellStyle.BackColor;
            this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridView1.BackgroundColor = SystemColors.Control;

            // Headers use the header brush only when the header is shown above; otherwise they
            // take the cell color.
            if (m_Wc.ShowHeader == TableElement.SumRowModes.ShowAbove)
            {
                this.dataGridView1.ColumnHeadersDefaultCellStyle.BackColor =
                    System.Drawing.Color.FromArgb(CommonBrush.GetRepresentativeColor(m_Wc.ColumnHeaderBrush).ToArgb());
            }
            else
            {
                this.dataGridView1.ColumnHeadersDefaultCellStyle.BackColor =
                    System.Drawing.Color.FromArgb(CommonBrush.GetRepresentativeColor(m_Wc.CellBrush).ToArgb());
            }

            this.dataGridView1.RowHeadersVisible = false;
            // Header height before the rebuild, used as a lower bound below.
            int oldMaxHeaderHeight = this.dataGridView1.ColumnHeadersHeight;
            this.dataGridView1.Columns.Clear();

            // Row 0 of the table supplies the header of each grid column; header cells give
            // HeaderText, content cells their formatted value, any other content leaves the header
            // empty.
            for (int x = 0; x < m_Wc.Columns.Count; x++)
            {
                WindowlessComponent h = m_Wc.GetChild(x, 0).Content;

                ParallelogramF pgLo = h.Location.Transform(h.CompositeTransform);
                DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn();

                if (h is TableHeaderCellElement)
                {
                    col.HeaderText = ((TableHeaderCellElement)h).HeaderText;
                }
                else if (h is TableCellContentElement)
                {
                    col.HeaderText = ((TableCellContentElement)h).GetFormattedZellwert();
                }

                PropertyDescriptor pd = m_Wc.GetColumnPropertyDescriptor(x);
                // Columns without a property descriptor get an empty name, so the sort handler
                // cannot match them.
                col.Name = pd == null ? string.Empty : pd.Name;
                col.Width = (int)pgLo.Width;
                col.FillWeight = col.Width; //ggf. Breiteninkonsistenzen durch Sortieren verhindern
                col.Visible = m_Wc.Columns[x].Visible;

                // Height is max(old height - 2, cell height + 2), recomputed per column from the
                // pre-loop height; e.g. old 30 and cell 20 give 28, cell 40 gives 42, and the last
                // column's value remains.
                this.dataGridView1.ColumnHeadersHeight = Math.Max(
                    oldMaxHeaderHeight - 2,
                    (int)pgLo.Height + 2);

                this.dataGridView1.Columns.Add(col);
            }

            //DataGridView initialisieren
            int numRows = m_Wc.Rows.Count - 1;
            if (numRows > 0) //es muss immer mind. eine Zeile vorhanden sein, gleichzeitig bedeutet das, dass die numRows des DataGridViews um 1 reduziert wird
                this.dataGridView1.Rows.Add(numRows);

            for (int y = 1; y < m_Wc.Rows.Count; y++)
            {
                for (int x = 0; x < m_Wc.Columns.Count; x++)
                {
                    TableCellContentElement content = m_Wc.GetChild(x, y).Content as TableCellContentElement;
                    if (content != null)
                    {
                        this.dataGridView1.Rows[y - 1].Cells[x].Value = content.GetFormattedZellwert();
                    }
                }
            }


            // Grid height equals the header height with scroll bars off, so only the header strip
            // is visible.
            this.dataGridView1.Height = this.dataGridView1.ColumnHeadersHeight;
            dataGridView1.ScrollBars = ScrollBars.None;

            // Restores the sort glyph from the binding list; the enums are compared through their
            // int values.
            if (m_Wc.BindingList != null && m_Wc.BindingList.SortProperty != null)
                this.dataGridView1.Columns[
                    m_Wc.BindingList.SortProperty.Name].HeaderCell.SortGlyphDirection = (int)m_Wc.BindingList.SortDirection == (int)ListSortDirection.Ascending ? SortOrder.Ascending : SortOrder.Descending;

            ClipView();
        }

        private void ClipView()
        {
            // Clip width is the larger of the visible column sum and the current clip width, so it
            // never shrinks; e.g. current 300 and columns 250 keep 300.
            var rect = this.dataGridView1.Bounds;
            rect.Width = Math.Max(GetRightEnd(), this.dataGridView1.ClipRect.Width);
            this.dataGridView1.ClipRect = rect;
        }

        private int GetRightEnd()
        {
            // Same visible-width sum as GetSumWidth, written with LINQ.
            return LinqExtensions.Sum(
                LinqExtensions.Select(LinqExtensions.Where(LinqExtensions.
                    Cast<DataGridViewColumn>(this.dataGridView1.Columns),
                    _c => _c.Visible), _c => _c.Width));
        }

        /// <summary>
        /// Aufräumarbeiten erledigen, die das Löschen des Editors einleiten.
        /// </summary>
        public void DetachEditingControl()
        {
            // The host is only reachable through the element, so nothing is re-parented after a
            // detach.
            if (this.m_Wc != null)
            {
                Control parent = (Control)m_Wc.Control;
                parent.Controls.Remove(this);
                parent.Controls.Remove(this.toolStrip1);
                // Returns the toolbar so a later InitializeEditingControl can remove and re-add it
                // again.
                this.Controls.Add(this.toolStrip1); //falls Wiederverwendung
            }

            m_Wc = null;
        }

        private void UpdateControlPosition()
        {
            // Overlay bounds are the element's root bounds rounded outward.
            BriveVik.Drawing.Rectangle rcnew = m_Wc.RootLocation.Bounds.Ceiling();
            this.toolStrip1.Left = Math.Max(rcnew.X, 0);
            // Toolbar sits 5 pixels above the element, e.g. top 100 and toolbar height 25 give 70;
            // its left edge is clamped to 0.
            this.toolStrip1.Top = rcnew.Top - this.toolStrip1.Height - 5;
            Location = rcnew.Location.ToGDI();
            Size = rcnew.Size.ToGDI();

            //Zelle ausrichten

            var c = this.m_Wc.GetChild(0, 0).Content;
            // Uses the top-left cell bounds, falling back to the content location when the cell
            // reports empty bounds, then converts them to coordinates relative to the overlay.
            Drawing.RectangleF aid = this.m_Wc.GetChild(0, 0).GetBounds();
            if (aid == Drawing.RectangleF.Empty)
                aid = c.Location.Bounds;
            Drawing.RectangleF rcCell = BriveVik.Drawing.RectangleFExtensions.TransformRect(aid, c.CompositeTransform);
            Drawing.Point ptLo = rcCell.Location.Ceiling();
            ptLo.Offset(-rcnew.Left, -rcnew.Top);
            this.dataGridView1.Location = ptLo.ToGDI();

            // Replaces the size set above with the grid extent plus a 2 pixel margin.
            this.Height = this.dataGridView1.Bottom + 2;
            this.Width = this.dataGridView1.Right + 2;

            ClipView();

            // Stored before the event fires so handlers read the new rectangle.
            m_EditingControlRectangle = rcnew;
            if (EditingControlRectangleChanged != null)
                EditingControlRectangleChanged(this, EventArgs.Empty);
        }

        public Drawing.Rectangle EditingControlRectangle { get { return m_EditingControlRectangle; } }

        /// <summary>
        /// Gibt an, ob der Value gesetzt wurde.
        /// </summary>
        public bool EditingControlValueChanged
        {
            get { return m_EditingControlValueChanged; }
            set { m_EditingControlValueChanged = value; }
        }

        /// <summary>
        /// Gibt an, ob das Editor-Control gewisse Tastendrücke an den Host weiterleiten möchte.
        /// </summary>
        public bool EditingControlWantsInputKey(Keys keyData, bool hostWantsInputKey)
        {
            // Never asks the host to forward keys.
            return false;
        }

        /// <summary>
        /// Apply Properties to WindowlessComponent, if not passed with AcceptChanges
        /// </summary>
        public void ApplyEditingControlValue() { }

        /// <summary>
        /// Mauszeiger, der über dem Editing Control Bereich angezeigt wird.
        /// </summary>
        public Cursor EditingControlCursor { get { return Cursors.Default; } }

        public WindowlessComponent WindowlessComponent { get { return m_Wc; } }

        public event EventHandler EditingControlRectangleChanged;

        public event EventHandler EditingCanceled;

        #endregion

        /// <summary>
        /// Empty hook for derived editors; called after initialization and after toolbar clicks.
        /// </summary>
        protected virtual void UpdateToolbar()
        { }

        private void btnSpalteneigenschaften_Click(object sender, EventArgs e)
        {
            // Marks the session changed, then refreshes the toolbar and overlay position.
            m_EditingControlValueChanged = true;
            UpdateToolbar();
            UpdateControlPosition();
        }

        private void btnFilter_Click(object sender, EventArgs e)
        {
            // Same steps as the column properties handler.
            m_EditingControlValueChanged = true;
            UpdateToolbar();
            UpdateControlPosition();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();

                // Drops event subscribers so they are not kept alive by the disposed editor.
                EditingCanceled = null;
                EditingControlRectangleChanged = null;
            }
            base.Dispose(disposing);
        }
    }
}
