/*
 * Edits a LegendSampleValueModes value through an automatic checkbox and two radio-button pairs,
 * one for value selection and one for exact or rounded values. The Value setter loads the controls
 * from a flag set, the getter rebuilds a flag set from them, and the radio pairs' panel is enabled
 * only while automatic is checked.
 */
using System;
using System.Windows.Forms;

namespace BriveVik.Maps.Analysis.LegendComponents.Internal {
    public partial class LegendSampleValueModesControl : UserControl {
        public LegendSampleValueModesControl() {
            InitializeComponent();
        }

        public LegendSampleValueModes Value {
            get {
                // Starts from Manual and adds one flag per checked control; the radio pairs are
                // read even while their panel is disabled.
                LegendSampleValueModes res = LegendSampleValueModes.Manual;
                if (checkBoxUseAutomatic.Checked)
                    res |= LegendSampleValueModes.Auto;
                if (rbMinAvgMax.Checked)
                    res |= LegendSampleValueModes.MinAvgMax;
                if (rbAequidistant.Checked)
                    res |= LegendSampleValueModes.Aequidistant;
                if (rbExakt.Checked)
                    res |= LegendSampleValueModes.ExactValues;
                if (rbGlaetten.Checked)
                    res |= LegendSampleValueModes.RoundedValues;
                return res;
            }
            set {
                checkBoxUseAutomatic.Checked = !value.IsManual();
                rbMinAvgMax.Checked = value.IsMinAvgMax();
                // Each pair is set as complements, so exactly one button per group is checked even
                // when value has neither flag or both.
                rbAequidistant.Checked = !rbMinAvgMax.Checked;
                rbExakt.Checked = !value.IsGeglaettet();
                rbGlaetten.Checked = !rbExakt.Checked;
                // Called directly because CheckedChanged fires only on a real change, so an
                // unchanged checkbox would leave the panel state stale.
                EnableControls();
            }
        }

        private void EnableControls() {
            panelAutoSettings.Enabled = checkBoxUseAutomatic.Checked;
        }

        private void checkBoxUseAutomatic_CheckedChanged(object sender, EventArgs e) {
            EnableControls();
        }
    }
}
