/*
 * Adds caller-supplied commands to a data-grid context menu and keeps them current. AddCommand
 * appends each command's menu item to the base menu, with a single separator placed before the
 * first command. Each time the menu opens, the base opening logic runs first, then every
 * registered command gets Update with this menu. Both constructors turn off the cut and paste
 * entries.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using BriveVik.Common.Controls.DataGridView;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Classify.WinForms.UI
{
    public class EditKlassenListContextMenu : DataGridViewContextMenu
    {
        public EditKlassenListContextMenu()
        {
            InitializeComponent();
            ShowCutPaste = false;
        }
        public EditKlassenListContextMenu(IContainer container)
        {
            // Adding itself to the container lets the container dispose this menu along with its
            // other components.
            container.Add(this);
            InitializeComponent();
            ShowCutPaste = false;
        }
        List<Command> m_commands = new List<Command>();
        public void AddCommand(Command c)
        {
            // The separator is inserted only once, before the first command, so the commands sit
            // apart from the base menu's items.
            if (m_commands.Count == 0)
            {
                Items.Add(new ToolStripSeparator());
            }
            Items.Add(c.CreateMenuItem());
            m_commands.Add(c);
        }
        public void AddSeparator()
        {
            Items.Add(new ToolStripSeparator());
        }
        protected override void OnOpening(DataGridView dataGridView, bool isReadOnlyCell, DataGridView.HitTestInfo hti)
        {
            base.OnOpening(dataGridView, isReadOnlyCell, hti);
            // Commands are refreshed on every opening, not only when they are added.
            foreach (Command cmd in m_commands)
            {
                cmd.Update(this);
            }
        }

        protected override void OnMenuItem(DataGridView dataGridView, DataGridViewCell zelle, ToolStripItem tsi)
        {
            base.OnMenuItem(dataGridView, zelle, tsi);
        }

        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
