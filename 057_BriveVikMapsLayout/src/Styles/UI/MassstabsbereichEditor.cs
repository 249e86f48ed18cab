/*
 * A user control that edits one MapScaleRange of a MapScale. Two masked text boxes hold the bounds
 * as "1:n" text, two combo boxes offer the scale's predefined ranges as shortcuts, and two radio
 * buttons switch between always visible and a bounded range. Text changes are parsed straight into
 * Range. A combo pick writes that range's Center into a text box, which then goes through the same
 * parsing. _SuspendChange keeps handlers from writing back while the code itself sets control
 * values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Maps.Layout.Styles.UI
{
    [ToolboxItem(false)]
    public partial class MaßstabsbereichEditor : UserControl
    {
        /// <summary>
        /// Set while code changes control values, so the text and combo handlers return early
        /// instead of treating those changes as user edits; it is always cleared in a finally
        /// block.
        /// </summary>
        bool _SuspendChange;

        public MaßstabsbereichEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Source of the predefined ranges offered in both combo boxes; Load reads its Ranges, so
        /// it must be set whenever Range is.
        /// </summary>
        public MapScale MapScale { get; set; }

        /// <summary>
        /// The range being edited; the handlers write directly into this object, and Load does
        /// nothing when it is null.
        /// </summary>
        public MapScaleRange Range { get; set; }


        void MaßstabsbereichEditor_Load(object sender, EventArgs e)
        {
            if (Range != null)
                try
                {
                    _SuspendChange = true;
                    // A minimum of 0 or less shows as a bare "1:", as does a maximum of
                    // int.MaxValue, so open bounds appear empty.
                    txtBis.Text = "1:" + (Range.ScaleDenominatorMin <= 0 ? "" : Range.ScaleDenominatorMin.ToString());
                    txtVon.Text = "1:" + (Range.ScaleDenominatorMax == int.MaxValue ? "" : Range.ScaleDenominatorMax.ToString());

                    cmbBis.DisplayMember = "Description";
                    // cmbBis lists the ranges in reverse order through a copy, leaving
                    // MapScale.Ranges itself unchanged; cmbVon binds that list directly.
                    var bis = new List<MapScaleRange>(MapScale.Ranges);
                    bis.Reverse();
                    cmbBis.DataSource = bis;

                    cmbVon.DisplayMember = "Description";
                    cmbVon.DataSource = MapScale.Ranges;

                    // "Always" means exactly Min 0 and Max int.MaxValue, so a negative minimum
                    // counts as a bounded range here. Setting these fires
                    // radioMaßstab_CheckedChanged, which enables panelScale; the text handlers it
                    // calls return early during Load.
                    radioImmer.Checked = Range.ScaleDenominatorMin == 0 && Range.ScaleDenominatorMax == int.MaxValue;
                    radioMaßstab.Checked = !(Range.ScaleDenominatorMin == 0 && Range.ScaleDenominatorMax == int.MaxValue);
                }
                finally
                {
                    _SuspendChange = false;
                }
        }

        /// <summary>
        /// Wired to txtBis's TextChanged, it parses txtBis into the minimum denominator: "1:25000"
        /// becomes 25000, while empty or unparseable text yields 0, an open lower bound.
        /// </summary>
        void txtVon_TextChanged(object sender, EventArgs e)
        {
            if (_SuspendChange) return;
            int value = 0;
            string numStr = txtBis.Text.Replace("1:", "").Trim();

            if (String.IsNullOrEmpty(numStr))
            {
                Range.ScaleDenominatorMin = 0;
            }
            else if (Int32.TryParse(numStr, out value))
            {
                Range.ScaleDenominatorMin = value;
            }
            else
                Range.ScaleDenominatorMin = 0;
        }

        /// <summary>
        /// Wired to txtVon's TextChanged, it parses txtVon into the maximum denominator; empty or
        /// unparseable text gives int.MaxValue, an open upper bound.
        /// </summary>
        void txtBis_TextChanged(object sender, EventArgs e)
        {
            if (_SuspendChange) return;
            int value = 0;
            string numStr = txtVon.Text.Replace("1:", "").Trim();
            if (String.IsNullOrEmpty(numStr))
            {
                Range.ScaleDenominatorMax = Int32.MaxValue;
            }
            else if (Int32.TryParse(numStr, out value))
            {
                Range.ScaleDenominatorMax = value;
            }
            else
                Range.ScaleDenominatorMax = Int32.MaxValue;
        }

        
        void txtVon_Validated(object sender, EventArgs e)
        {
        }

        void txtBis_Validated(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs for cmbBis. Writing the chosen range's Center into txtBis fires its TextChanged,
        /// which stores the new minimum in Range.
        /// </summary>
        void cmbFrom_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_SuspendChange) return;
            if (!(cmbBis.SelectedItem is MapScaleRange)) return;
            MapScaleRange range = (MapScaleRange)cmbBis.SelectedItem;
            txtBis.Text = "1:" + range.Center.ToString();
            try
            {
                _SuspendChange = true;
                // Clearing the selection under suspension makes the combo a one-shot picker, so
                // the same entry can be chosen again; a null selection also fails the type check
                // above.
                cmbBis.SelectedItem = null;
            }
            finally
            {
                _SuspendChange = false;
            }
        }

        /// <summary>
        /// Runs for cmbVon and fills txtVon, and through it the maximum, in the same way.
        /// </summary>
        void cmbTo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_SuspendChange) return;
            if (!(cmbVon.SelectedItem is MapScaleRange)) return;
            MapScaleRange range = (MapScaleRange)cmbVon.SelectedItem;
            txtVon.Text = "1:" + range.Center.ToString();
            try
            {
                _SuspendChange = true;
                cmbVon.SelectedItem = null;
            }
            finally
            {
                _SuspendChange = false;
            }
        }

        void btnAlwaysVisible_Click(object sender, EventArgs e)
        {
            txtVon.Text = "";
            txtBis.Text = "";
        }

        /// <summary>
        /// Shared by both radios, but only radioMaßstab's state decides the result. Switching to a
        /// bounded range re-reads both text boxes into Range, so the typed bounds come back.
        /// Switching to always resets Range to 0..int.MaxValue and leaves the text untouched.
        /// </summary>
        void radioMaßstab_CheckedChanged(object sender, EventArgs e)
        {
            panelScale.Enabled = radioMaßstab.Checked;
            if (radioMaßstab.Checked)
            {
                this.txtBis_TextChanged(sender, e);
                this.txtVon_TextChanged(sender, e);
            }
            else
            {
                Range.ScaleDenominatorMin = 0;
                Range.ScaleDenominatorMax = Int32.MaxValue;
            }
        }


	}
}
