/*
 * A user control lets the user choose whether a cumulative calculation reports absolute or
 * district-relative values, using two radio buttons. Assigning Berechnung sets the buttons from
 * the calculation, and checking a button writes its mode back.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Maps.Aggregation.Calculations.DistanceCalculation;

namespace BriveVik.Maps.Aggregation.Calculations.UI {
    public class PanelKumulativ : UserControl {
        /// <summary>
        /// The calculation whose ResultValueType the buttons edit; while it is null the handlers
        /// change nothing.
        /// </summary>
        private CalcKumulativBasis m_berechnung;
        private IContainer components;
        private GroupBox grpBoxDistriktanalyse;
        private RadioButton rbProzentual;
        private RadioButton rbAbsolut;

        public PanelKumulativ() {
            InitializeComponent();
        }

        public CalcKumulativBasis Berechnung {
            get {
                return m_berechnung;
            } set {
                m_berechnung = value;
                // A null calculation still shows the absolute option selected.
                if (m_berechnung == null || m_berechnung.ResultValueType == CalcKumulativBasis.ResultValueTypes.Absolute) {
                    rbAbsolut.Checked = true;
                } else {
                    rbProzentual.Checked = true;
                }
            }
        }

        /// <summary>
        /// Wired in InitializeComponent to the absolute button's CheckedChanged event.
        /// </summary>
        private void rbAbsolut_CheckedChanged(object sender, EventArgs e) {
            if (m_berechnung != null) {
                m_berechnung.ResultValueType = CalcKumulativBasis.ResultValueTypes.Absolute;
            }
        }

        private void rbProzentual_CheckedChanged(object sender, EventArgs e) {
            if (m_berechnung != null) {
                m_berechnung.ResultValueType = CalcKumulativBasis.ResultValueTypes.DistrictRelative;
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Text and layout come from the control's resources through ApplyResources.
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PanelKumulativ));
            grpBoxDistriktanalyse = new GroupBox();
            rbProzentual = new RadioButton();
            rbAbsolut = new RadioButton();
            grpBoxDistriktanalyse.SuspendLayout();
            SuspendLayout();
            // 
            // grpBoxDistriktanalyse
            // 
            resources.ApplyResources(grpBoxDistriktanalyse, "grpBoxDistriktanalyse");
            grpBoxDistriktanalyse.Controls.Add(rbProzentual);
            grpBoxDistriktanalyse.Controls.Add(rbAbsolut);
            grpBoxDistriktanalyse.Name = "grpBoxDistriktanalyse";
            grpBoxDistriktanalyse.TabStop = false;
            // 
            // rbProzentual
            // 
            resources.ApplyResources(rbProzentual, "rbProzentual");
            rbProzentual.Name = "rbProzentual";
            rbProzentual.TabStop = true;
            rbProzentual.UseVisualStyleBackColor = true;
            rbProzentual.CheckedChanged += new EventHandler(rbProzentual_CheckedChanged);
            // 
            // rbAbsolut
            // 
            resources.ApplyResources(rbAbsolut, "rbAbsolut");
            rbAbsolut.Name = "rbAbsolut";
            rbAbsolut.TabStop = true;
            rbAbsolut.UseVisualStyleBackColor = true;
            rbAbsolut.CheckedChanged += new EventHandler(rbAbsolut_CheckedChanged);
            // 
            // PanelKumulativ
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(grpBoxDistriktanalyse);
            Name = "PanelKumulativ";
            grpBoxDistriktanalyse.ResumeLayout(false);
            grpBoxDistriktanalyse.PerformLayout();
            ResumeLayout(false);
        }
    }
}
