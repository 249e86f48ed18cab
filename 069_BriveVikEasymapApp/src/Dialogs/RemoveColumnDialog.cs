/*
 * Builds a resizable tool window with a column list over an OK/Cancel panel. Setting DataSource
 * refills the list, and selecting an item enables OK. After the dialog closes, SelectedColumn
 * reads the selection back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.DataManager;

namespace BriveVik.Easymap.App.Dialogs
{
    /// <summary>
    /// Lets the user pick one field (column) of a table to be deleted; the caller deletes
    /// SelectedColumn on OK.
    /// </summary>
    public class RemoveColumnDialog : Form
    {
        private readonly ListBox m_List;
        private readonly Button m_Ok;
        private EMDataSource m_DataSource;

        public RemoveColumnDialog()
        {
            Text = "Feld löschen";
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            ClientSize = new Size(300, 320);

            // DisplayMember shows each Column object by its Caption property while the item itself
            // stays the Column.
            m_List = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, DisplayMember = "Caption" };
            // The lambda reads m_Ok only when the selection changes, which is after the
            // constructor has assigned it; with no selection OK stays disabled.
            m_List.SelectedIndexChanged += (s, e) => m_Ok.Enabled = m_List.SelectedItem != null;
            // Setting DialogResult on a modal form closes it, so a double-click on an item acts
            // like OK; a double-click on empty space does nothing.
            m_List.DoubleClick += (s, e) => { if (m_List.SelectedItem != null) { DialogResult = DialogResult.OK; } };

            m_Ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Enabled = false };
            var cancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(m_Ok);

            // The list is added before the button panel, so the panel is docked to the bottom
            // first and the list fills only the space left.
            Controls.Add(m_List);
            Controls.Add(buttons);
            AcceptButton = m_Ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// The table whose fields are listed (calculated and not deleted ones alike).
        /// </summary>
        public EMDataSource DataSource
        {
            get { return m_DataSource; }
            set
            {
                m_DataSource = value;
                // Each assignment replaces the whole list, and null leaves it empty.
                m_List.Items.Clear();
                if (value == null)
                {
                    return;
                }
                foreach (Column column in value.Columns)
                {
                    // Columns marked Deleted are left out, so they can't be picked again.
                    if (!column.Deleted)
                    {
                        m_List.Items.Add(column);
                    }
                }
            }
        }

        /// <summary>
        /// The field chosen, null when none.
        /// </summary>
        public Column SelectedColumn
        {
            // The as-cast gives null when nothing is selected.
            get { return m_List.SelectedItem as Column; }
        }
    }
}
