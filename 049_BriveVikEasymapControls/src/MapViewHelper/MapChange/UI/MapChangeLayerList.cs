/*
 * Shows one grid row per map change item. Each row has a checkbox to include or exclude the item,
 * the layer icon and path, the current and new physical map, and a status column. Each row keeps
 * its item in Tag, which links grid edits back to the item and lets status reports find their row.
 * Assigning MapChangeItems refills the grid, ticking a checkbox writes Enabled on the item, and
 * ChangeItemSuccess later marks the row as succeeded or failed. Long map paths are shortened only
 * while painting, not in the stored cell values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.Controls.MapViewHelper.MapChange.Internal;
using BriveVik.Maps.Providers.Browsing;

namespace BriveVik.Easymap.Controls.MapViewHelper.MapChange.UI
{
    internal partial class MapChangeLayerList : WizardPage
    {
        IEnumerable<MapChangeItem> _items;
        /// <summary>
        /// Defaults to editable. The setter mirrors the flag to the grid's ReadOnly, which also
        /// blocks the checkboxes.
        /// </summary>
        bool _allowEdit = true;

        public MapChangeLayerList()
        {
            InitializeComponent();
        }

        public bool AllowEdit
        {
            get => _allowEdit;
            set
            {
                _allowEdit = value;
                dataGridView1.ReadOnly = !_allowEdit;
            }
        }

        public IEnumerable<MapChangeItem> MapChangeItems
        {
            get => _items;
            set
            {
                _items = value;
                FillDataGrid();
            }
        }

        /// <summary>
        /// Finds the row whose Tag is the given item by reference, and ignores a null item or one
        /// without a row. Disabled items only get ✘. Enabled ones get a green ✔, or a red ✘ with
        /// the error text as tooltip.
        /// </summary>
        public void ChangeItemSuccess(MapChangeItem item, bool succeeded, string errors)
        {
            if (item == null)
                return;
            var row = dataGridView1.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => r.Tag == item);
            if (row == null)
                return;
            if (!item.Enabled)
            {
                row.Cells[this.ColSuccess.Index].Value = "✘";
                return;
            }

            if (succeeded)
            {
                row.DefaultCellStyle.ForeColor = System.Drawing.Color.Green;
                row.Cells[this.ColSuccess.Index].Value = "✔";
            }
            else
            {
                row.DefaultCellStyle.ForeColor = System.Drawing.Color.Red;
                row.Cells[this.ColSuccess.Index].Value = "✘";
                row.Cells[this.ColSuccess.Index].ToolTipText = errors;
            }

            var minviewrows = Math.Min(1, dataGridView1.Height / dataGridView1.RowTemplate.Height);
            if (row.Index > dataGridView1.FirstDisplayedScrollingRowIndex + minviewrows)
            {
                dataGridView1.FirstDisplayedScrollingRowIndex = Math.Max(0, row.Index - minviewrows);
            }
        }

        /// <summary>
        /// Rebuilds every row from _items, and leaves the grid empty when _items is null. Icons are
        /// requested as squares one row template height wide, on the grid's background colour.
        /// </summary>
        public void FillDataGrid()
        {
            dataGridView1.Rows.Clear();

            if (_items == null)
                return;

            var args = new IconProviderArgs(new System.Drawing.Size(dataGridView1.RowTemplate.Height, dataGridView1.RowTemplate.Height).FromGDI(), dataGridView1.BackgroundColor.FromGDI(), WinformsFactory.Default);

            this.dataGridView1.SuspendLayout();
            var scrollbars = dataGridView1.ScrollBars;
            dataGridView1.ScrollBars = ScrollBars.None;

            foreach (var item in _items) // Enthalten auch die Grundbausteine und die Nichtgeografischen Ebenen (Details)
            {
                var rowIndex = dataGridView1.Rows.Add();
                var row = dataGridView1.Rows[rowIndex];
                // Tag must be set before the check value. Setting the value raises
                // CellValueChanged, whose handler casts Tag to the item and writes the check back
                // to Enabled. An item without a replacement therefore comes out of filling with
                // Enabled false.
                row.Tag = item;
                row.Cells[ColCheckChangeMap.Index].Value = item.Enabled && item.Replacement != null;
                row.Cells[ColSourceLayerPath.Index].Value = UIHelper.GetComponentPath(item.Source);
                var pl = item.Source.GetGeographicStructure()?.PhysicalLayer;
                row.Cells[ColSourcePhysicalMap.Index].Value = UIHelper.GetDisplayString(pl);
                row.Cells[ColSourcePhysicalMap.Index].ToolTipText = UIHelper.GetDisplayString(pl) + "\n" + UIHelper.GetToolTipText(pl);
                var layerCell = row.Cells[ColLayerIcon.Index];
                layerCell.Value = (item.Source as IIconProvider)?.GetIcon(args).ToGDI();
                row.Cells[ColSuccess.Index].ToolTipText = MapChange_Resources.StatusPending;
                // A missing or identity replacement leaves the destination empty and shows ✘ at
                // once, with the item's error message replacing the pending tooltip.
                if (item.Replacement == null || item.IsIdentity)
                {
                    row.Cells[ColDestinationPhysicalMap.Index].Value = null;
                    row.Cells[ColSuccess.Index].Value = "✘";
                    row.Cells[ColSuccess.Index].ToolTipText = item.ErrorMessage;
                }
                else
                {
                    row.Cells[ColDestinationPhysicalMap.Index].Value = item.Replacement.DisplayString;
                    row.Cells[ColDestinationPhysicalMap.Index].ToolTipText = item.Replacement.DisplayString + "\n" + item.Replacement.ToolTipText;
                    // The painting handler below reads this alignment and adds horizontal
                    // centering for MiddleCenter cells.
                    if (item.Replacement.DeleteDestination())
                    {
                        row.Cells[ColDestinationPhysicalMap.Index].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    }
                }
            }
            dataGridView1.ScrollBars = scrollbars;
            dataGridView1.ResumeLayout(true);
        }

        /// <summary>
        /// Checkbox edits are committed as soon as the cell turns dirty. This makes
        /// CellValueChanged, and with it the item's Enabled flag, follow each click instead of
        /// waiting until the cell loses focus.
        /// </summary>
        private void dataGridView1_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (dataGridView1.CurrentCell is DataGridViewCheckBoxCell)
            {
                dataGridView1.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// ColCheckChangeMap is the grid's only checkbox column, so every checkbox change maps to
        /// the row item's Enabled flag.
        /// </summary>
        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (_items != null && dataGridView1.Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn)
            {
                var check = (bool)dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                var item = (MapChangeItem)dataGridView1.Rows[e.RowIndex].Tag;
                item.Enabled = check;
            }
        }

        /// <summary>
        /// Header cells (RowIndex -1) keep the default painting. For the source and destination map
        /// cells, the grid paints background, border and selection, and TextRenderer draws the
        /// text.
        /// </summary>
        private void dataGridView1_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if(e.RowIndex >= 0)
            {
                if (e.ColumnIndex == ColDestinationPhysicalMap.Index || e.ColumnIndex == ColSourcePhysicalMap.Index)
                {
                    e.Handled = true;
                    e.Paint(e.ClipBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border | DataGridViewPaintParts.SelectionBackground);
                    var s = Convert.ToString(e.FormattedValue) ?? "";
                    var p = BrowseResugaltaTix.FromDisplayPath(s);

                    // Shortens the path from the inside out. Starting at the third part from the
                    // end and moving toward the first, each part becomes "…" until the text,
                    // measured without padding, fits the cell width less 4 pixels. The last two
                    // parts always stay. For example, parts A, B, C, D that are too wide become A,
                    // …, C, D, and then …, …, C, D.
                    var actual = p.GetPathParts();
                    for (int i = actual.Length - 3; i >= 0; i--)
                    {
                        if (System.Windows.Forms.TextRenderer.MeasureText(s, e.CellStyle.Font, new System.Drawing.Size(int.MaxValue, int.MaxValue), TextFormatFlags.NoPadding).Width <= e.CellBounds.Width - 4)
                        {
                            break;
                        }
                        actual[i] = "…";
                        s = BrowseResugaltaTix.GetDisplayPath(new BrowseResultPath(actual), false); 
                    }

                    var format = TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
                    if (e.CellStyle.Alignment == DataGridViewContentAlignment.MiddleCenter)
                    {
                        format |= TextFormatFlags.HorizontalCenter;
                    }
                    TextRenderer.DrawText(e.Graphics, s, e.CellStyle.Font, e.CellBounds, e.CellStyle.ForeColor, format);
                }
            }
        }
    }
}
