/*
 * Edits the visible scale range of a map style: the MapScaleRange in Range is shown in two masked
 * text boxes and changed as the user edits them. Each box's text, with its "1:" prefix removed, is
 * written back to Range, so Range is updated live. Two combo boxes list the MapScale ranges as
 * presets, and two radio buttons switch between "always visible" and a bounded range. MapScale and
 * Range must both be set before Load runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Maps.Layout.Styles.UI
{
    [ToolboxItem(false)]
    public partial class MaßstabsbereichEditor : UserControl
    {
        #region Felder
        /// <summary>
        /// Set while code changes controls itself, so the change handlers skip writing back to
        /// Range.
        /// </summary>
        private bool _SuspendChange;
        #endregion Felder

        #region InitializeComponent
        public MaßstabsbereichEditor()
        {
            InitializeComponent();
        }
        #endregion InitializeComponent

        #region Properties
        public MapScale MapScale { get; set; }
        /// <summary>
        /// Edited in place. A ScaleMin of 0 and a ScaleMax of int.MaxValue together mean no limit.
        /// </summary>
        public MapScaleRange Range { get; set; }
        #endregion Properties

        #region Control-Events
        private void MaßstabsbereichEditor_Load(object sender, EventArgs e)
        {
            if(Range != null) {
                _SuspendChange = true;
                try {
                    // txtBis shows ScaleMin and txtVon shows ScaleMax. An unbounded end is shown
                    // as a bare "1:".
                    txtBis.Text = "1:" + (Range.ScaleMin <= 0 ? "" : Range.ScaleMin.ToString());
                    txtVon.Text = "1:" + (Range.ScaleMax == int.MaxValue ? "" : Range.ScaleMax.ToString());

                    cmbBis.DisplayMember = "Description";
                    // cmbBis lists a reversed copy of the ranges, and cmbVon lists them in their
                    // original order.
                    List<MapScaleRange> l = new List<MapScaleRange>(MapScale.Ranges);
                    l.Reverse();
                    cmbBis.DataSource = l;
                    cmbVon.DisplayMember = "Description";
                    cmbVon.DataSource = MapScale.Ranges;

                    // Both radio states are set while changes are suspended, so their handler must
                    // not overwrite Range during Load.
                    radioImmer.Checked = Range.ScaleMin == 0 && Range.ScaleMax == int.MaxValue;
                    radioMaßstab.Checked = Range.ScaleMin != 0 || Range.ScaleMax != int.MaxValue;
                } finally {
                    _SuspendChange = false;
                }
            }
        }

        /// <summary>
        /// Runs when txtBis changes. Example: "1:25000" gives ScaleMin 25000, while empty or
        /// non-numeric text gives 0.
        /// </summary>
        private void txtVon_TextChanged(object sender, EventArgs e)
        {
            if(_SuspendChange)
                return;

            int scale = 0;
            string s = txtBis.Text.Replace("1:", "").Trim();
            if(string.IsNullOrEmpty(s)) {
                Range.ScaleMin = 0;
                return;
            }
            if(int.TryParse(s, out scale)) {
                Range.ScaleMin = scale;
                return;
            }
            Range.ScaleMin = 0;
        }

        /// <summary>
        /// Runs when txtVon changes and sets ScaleMax. Empty or non-numeric text gives
        /// int.MaxValue.
        /// </summary>
        private void txtBis_TextChanged(object sender, EventArgs e)
        {
            if(_SuspendChange)
                return;

            int scale = 0;
            string s = txtVon.Text.Replace("1:", "").Trim();
            if(string.IsNullOrEmpty(s)) {
                Range.ScaleMax = int.MaxValue;
                return;
            }
            if(int.TryParse(s, out scale)) {
                Range.ScaleMax = scale;
                return;
            }
            Range.ScaleMax = int.MaxValue;
        }

        private void txtVon_Validated(object sender, EventArgs e)
        {
        }

        private void txtBis_Validated(object sender, EventArgs e)
        {
        }

        private void cmbFrom_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(_SuspendChange)
                return;

            if(!(cmbBis.SelectedItem is MapScaleRange))
                return;

            // The preset's Center is written as text, which raises TextChanged and so updates
            // Range.
            MapScaleRange scale = (MapScaleRange)cmbBis.SelectedItem;
            txtBis.Text = "1:" + scale.Center.ToString();
            _SuspendChange = true;
            try {
                // Clearing the selection makes the combo a one-shot picker. The suspend flag stops
                // this from re-entering the handler.
                cmbBis.SelectedItem = null;
            } finally {
                _SuspendChange = false;
            }
        }

        private void cmbTo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(_SuspendChange)
                return;

            if(!(cmbVon.SelectedItem is MapScaleRange))
                return;

            MapScaleRange scale = (MapScaleRange)cmbVon.SelectedItem;
            // Same as for cmbBis, but this fills txtVon, so it sets ScaleMax.
            txtVon.Text = "1:" + scale.Center.ToString();
            _SuspendChange = true;
            try {
                cmbVon.SelectedItem = null;
            } finally {
                _SuspendChange = false;
            }
        }

        private void btnAlwaysVisible_Click(object sender, EventArgs e)
        {
            txtVon.Text = "";
            txtBis.Text = "";
        }

        /// <summary>
        /// Both radio buttons share this handler. A scale-range choice re-reads both boxes, and
        /// "always" resets Range to no limit.
        /// </summary>
        private void radioMaßstab_CheckedChanged(object sender, EventArgs e)
        {
            panelScale.Enabled = radioMaßstab.Checked;
            if(radioMaßstab.Checked) {
                txtBis_TextChanged(sender, e);
                txtVon_TextChanged(sender, e);
            } else {
                Range.ScaleMin = 0;
                Range.ScaleMax = int.MaxValue;
            }
        }
        #endregion Control-Events
    }
}
