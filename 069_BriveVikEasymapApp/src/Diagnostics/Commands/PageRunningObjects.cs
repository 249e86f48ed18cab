/*
 * Wizard page holding one docked grid, set up with DefaultDataError once the designer controls
 * exist, and exposed through DataGridView for callers to fill.
 */
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Easymap.App.Diagnostics.Commands
{
    public partial class PageRunningObjects : WizardPage
    {
        public PageRunningObjects()
        {
            InitializeComponent();
            dataGridView1.DefaultDataError();
        }

        public DataGridView DataGridView
        {
            get
            {
                return dataGridView1;
            }
        }
    }
}
