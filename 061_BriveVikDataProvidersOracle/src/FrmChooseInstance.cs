using System;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.Common.Winforms;

namespace BriveVik.Data.Providers.Oracle
{
    /// <summary>
    /// The form used to choose an instance out of a list of known instances.
    /// </summary>
    public partial class FrmChooseInstance : Form
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FrmChooseInstance"/> class.
        /// </summary>
        public FrmChooseInstance()
        {
            InitializeComponent();
        }

        private void FrmChooseInstance_Load(object sender, EventArgs e)
        {
            cbInstanzen.Items.Clear();
            foreach (string s in OracleBrowser.Knowninstances)
                cbInstanzen.Items.Add(s);
            if (cbInstanzen.Items.Count > 0)
                cbInstanzen.SelectedIndex = 0;
        }

        /// <summary>
        /// The selected instance name, or <c>null</c> if nothing is selected.
        /// </summary>
        public string Instance
        {
            get
            {
                if ( cbInstanzen.SelectedIndex < 0 )
                    return null;
                return cbInstanzen.SelectedItem.ToString();
            }
        }
    }
}
