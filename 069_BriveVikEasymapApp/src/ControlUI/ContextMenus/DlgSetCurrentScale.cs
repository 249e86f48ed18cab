/*
 * Dialog for choosing one scale denominator, either typed as "1:N" or taken from the maximum of a
 * range picked in the combo box. The caller sets MapScale, InitialCurrentScale and CurrentScale
 * before showing it and reads CurrentScale afterwards. _SuspendChange stops the handlers from
 * reacting to the dialog's own updates.
 */
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.WinApi;
using System;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.ControlUI.ContextMenus {
    public partial class DlgSetCurrentScale : Form {
        bool _SuspendChange = false;

        public DlgSetCurrentScale() {
            InitializeComponent();
        }

        public MapScale MapScale { get; set; }
        public int InitialCurrentScale { get; set; }
        public int CurrentScale { get; set; }


        private void DlgSetCurrentScale_Load(object sender, EventArgs e) {
            _SuspendChange = true;
            try {
                // int.MaxValue is shown as a bare "1:" with no number. Both assignments here raise
                // change events that the suspend flag makes the handlers ignore, so CurrentScale
                // keeps its preset value.
                txtVon.Text = "1:" + (CurrentScale == int.MaxValue ? "" : CurrentScale.ToString());

                cmbVon.DisplayMember = "DescriptionMax";
                cmbVon.DataSource = MapScale.Ranges;
            }
            finally {
                _SuspendChange = false;
            }
        }

        private void txtVon_Validated(object sender, EventArgs e) {

        }

        private void txtVon_TextChanged(object sender, EventArgs e) {
            if (_SuspendChange) return;

            int tmp = 0;
            // For example, "1:25000" gives 25000, which is kept only inside ScaleMin..ScaleMax.
            // Out-of-range, unparsable or empty text falls back to InitialCurrentScale, and only
            // the out-of-range case beeps.
            var s = txtVon.Text.Replace("1:", "").Trim();
            if (string.IsNullOrEmpty(s)) { CurrentScale = InitialCurrentScale; return; };

            if (int.TryParse(s, out tmp)) {
                if (tmp < MapScale.ScaleMin || tmp > MapScale.ScaleMax) {
                    tmp = InitialCurrentScale;
                    Win32.MessageBeep(Win32.MessageBeepStyle.MB_ICONERROR);
                }
                CurrentScale = tmp;
            } else
                CurrentScale = InitialCurrentScale;
        }

        private void cmbVon_SelectedIndexChanged(object sender, EventArgs e) {
            if (_SuspendChange) return;

            if (cmbVon.SelectedItem is MapScaleRange) {
                MapScaleRange msdr = (MapScaleRange)cmbVon.SelectedItem;
                // Writing the text runs txtVon_TextChanged, which sets CurrentScale. The selection
                // is then cleared under suspension so the same range can be picked again.
                txtVon.Text = "1:" + msdr.ScaleDenominatorMax.ToString();

                _SuspendChange = true;
                try {
                    cmbVon.SelectedItem = null;
                }
                finally {
                    _SuspendChange = false;
                }
            }
        }
    }
}
