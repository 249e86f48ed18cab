/*
 * Context menu for the class list grid that hides the base menu's cut and paste entries and
 * appends menu items for added Command objects. A separator is inserted before the first command
 * only. Each time the menu opens, every command refreshes its item's state.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using BriveVik.Common.Controls.DataGridView;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Logging;

namespace BriveVik.Classify.UI
{
    public class EditKlassenListContextMenu : DataGridViewContextMenu
    {
        private System.ComponentModel.IContainer components;

        List<Command> m_commands = new List<Command>();

        public EditKlassenListContextMenu()
        {
            InitializeComponent();

            this.ShowCutPaste = false;
        }

        /// <summary>
        /// Required for Windows.Forms Class Composition Designer support
        /// </summary>
        public EditKlassenListContextMenu(System.ComponentModel.IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);

            InitializeComponent();

            this.ShowCutPaste = false;
        }

        /// <summary>
        /// Only the first command gets a separator above it; later commands are appended directly
        /// unless AddSeparator is called between them.
        /// </summary>
        public void AddCommand(Command c)
        {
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

            // Runs after the base class has prepared the menu, so the command items reflect the
            // current state every time the menu opens.
            foreach (Command command in m_commands)
            {
                command.UpdateToolItem();
            }
        }

        protected override void OnMenuItem(DataGridView dataGridView, DataGridViewCell zelle, ToolStripItem tsi)
        {
            base.OnMenuItem(dataGridView, zelle, tsi);
        }

        /// <summary>
        /// Also disposes the components container created in InitializeComponent.
        /// </summary>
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
