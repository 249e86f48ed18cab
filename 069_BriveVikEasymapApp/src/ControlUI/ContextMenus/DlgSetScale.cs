/*
 * Dialog that shows the current scale as a read-only label and passes MapScale and Range straight
 * through to the embedded range editor, so Range read after closing is the editor's value.
 */
using BriveVik.Maps.Providers.SpecialSupports;
using System;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.ControlUI.ContextMenus {
    public partial class DlgSetScale : Form {
        public DlgSetScale() {
            InitializeComponent();
        }

        public MapScale MapScale {
            get { return panelMaßstab.MapScale; }
            set { panelMaßstab.MapScale = value; }
        }
        public int CurrentScale { get; set; }
        public MapScaleRange Range {
            get { return panelMaßstab.Range; }
            set { panelMaßstab.Range = value; }
        }

        private void DlgSetScale_Load(object sender, EventArgs e) {
            // Uses group separators, so 25000 shows as 1:25,000 under an English culture.
            lblCurrentScale.Text = string.Format("1:{0:N0}", CurrentScale);
        }
    }
}
