/*
 * Read-only dialog that shows whatever list is assigned to DataSource in a grid with a close
 * button. Assigning a non-null source binds the grid and sizes the columns once to the cells on
 * screen.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Data.Common.Views.Editors
{
    /// <summary>
    /// Shows the rows of a view or table (any list a grid can bind) read-only. The caller sets
    /// DataSource and clears it again before disposing, so the grid lets go of the list.
    /// </summary>
    public class PreviewDialog : Form
    {
        private readonly DataGridView gridPreview;

        public PreviewDialog()
        {
            gridPreview = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None,
                SelectionMode = DataGridViewSelectionMode.CellSelect
            };
            // Values the grid cannot format or convert are swallowed instead of throwing or
            // showing the default error dialog.
            gridPreview.DataError += (s, e) => e.ThrowException = false;
            var btnClose = new Button { Text = "Schließen", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Padding = new Padding(4) };
            buttons.Controls.Add(btnClose);

            Text = "Vorschau";
            Controls.Add(gridPreview);
            Controls.Add(buttons);
            // The close button is also the cancel button, so Escape closes the dialog with
            // DialogResult.Cancel.
            CancelButton = btnClose;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            Size = new Size(640, 420);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object DataSource
        {
            get { return gridPreview.DataSource; }
            set
            {
                gridPreview.DataSource = value;
                // AutoSizeColumnsMode is None, so columns are sized once here to the displayed
                // cells and keep that width later; null only unbinds.
                if (value != null)
                    gridPreview.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
            }
        }
    }
}
