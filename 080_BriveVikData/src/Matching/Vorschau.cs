/*
 * Wraps one docked DataGridView and passes DataSource straight through to it, so setting the
 * property binds the grid and fits its columns in one step.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Data.Matching
{
    /// <summary>
    /// Read-only grid showing the rows of DataSource (any list a grid can bind); the preview in
    /// VorschauDropDown's drop-down.
    /// </summary>
    public class Vorschau : UserControl
    {
        private readonly DataGridView gridVorschau;

        public Vorschau()
        {
            gridVorschau = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.CellSelect
            };
            // Handling DataError stops the grid from showing its default error dialog for cell
            // values it cannot format, and ThrowException false means nothing is rethrown.
            gridVorschau.DataError += (s, e) => e.ThrowException = false;
            Controls.Add(gridVorschau);
            Size = new Size(400, 200);
        }

        [DefaultValue(null)]
        public object DataSource
        {
            get { return gridVorschau.DataSource; }
            set
            {
                gridVorschau.DataSource = value;
                // Columns are fitted only to the rows on screen, which keeps this cheap for long
                // lists. Clearing with null skips the resize.
                if (value != null)
                    gridVorschau.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
            }
        }
    }
}
