using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Maps.Analysis.LegendComponents.Internal {
    [ToolboxItem(false)]
    public partial class LegendSampleValueModesControl : UserControl {
        private IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LegendSampleValueModesControl));
            this.checkBoxUseAutomatic = new CheckBox();
            this.panelAutoSettings = new Panel();
            this.groupBoxGlaettung = new GroupBox();
            this.rbGlaetten = new RadioButton();
            this.rbExakt = new RadioButton();
            this.groupBoxWerteauswahl = new GroupBox();
            this.rbAequidistant = new RadioButton();
            this.rbMinAvgMax = new RadioButton();
            this.panelAutoSettings.SuspendLayout();
            this.groupBoxGlaettung.SuspendLayout();
            this.groupBoxWerteauswahl.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxUseAutomatic
            // 
            resources.ApplyResources(this.checkBoxUseAutomatic, "checkBoxUseAutomatic");
            this.checkBoxUseAutomatic.Name = "checkBoxUseAutomatic";
            this.checkBoxUseAutomatic.UseVisualStyleBackColor = true;
            this.checkBoxUseAutomatic.CheckedChanged += new EventHandler(this.checkBoxUseAutomatic_CheckedChanged);
            // 
            // panelAutoSettings
            // 
            resources.ApplyResources(this.panelAutoSettings, "panelAutoSettings");
            this.panelAutoSettings.Controls.Add(this.groupBoxGlaettung);
            this.panelAutoSettings.Controls.Add(this.groupBoxWerteauswahl);
            this.panelAutoSettings.Name = "panelAutoSettings";
            // 
            // groupBoxGlaettung
            // 
            resources.ApplyResources(this.groupBoxGlaettung, "groupBoxGlaettung");
            this.groupBoxGlaettung.Controls.Add(this.rbGlaetten);
            this.groupBoxGlaettung.Controls.Add(this.rbExakt);
            this.groupBoxGlaettung.Name = "groupBoxGlaettung";
            this.groupBoxGlaettung.TabStop = false;
            // 
            // rbGlaetten
            // 
            resources.ApplyResources(this.rbGlaetten, "rbGlaetten");
            this.rbGlaetten.Name = "rbGlaetten";
            this.rbGlaetten.TabStop = true;
            this.rbGlaetten.UseVisualStyleBackColor = true;
            // 
            // rbExakt
            // 
            resources.ApplyResources(this.rbExakt, "rbExakt");
            this.rbExakt.Name = "rbExakt";
            this.rbExakt.TabStop = true;
            this.rbExakt.UseVisualStyleBackColor = true;
            // 
            // groupBoxWerteauswahl
            // 
            resources.ApplyResources(this.groupBoxWerteauswahl, "groupBoxWerteauswahl");
            this.groupBoxWerteauswahl.Controls.Add(this.rbAequidistant);
            this.groupBoxWerteauswahl.Controls.Add(this.rbMinAvgMax);
            this.groupBoxWerteauswahl.Name = "groupBoxWerteauswahl";
            this.groupBoxWerteauswahl.TabStop = false;
            // 
            // rbAequidistant
            // 
            resources.ApplyResources(this.rbAequidistant, "rbAequidistant");
            this.rbAequidistant.Name = "rbAequidistant";
            this.rbAequidistant.TabStop = true;
            this.rbAequidistant.UseVisualStyleBackColor = true;
            // 
            // rbMinAvgMax
            // 
            resources.ApplyResources(this.rbMinAvgMax, "rbMinAvgMax");
            this.rbMinAvgMax.Name = "rbMinAvgMax";
            this.rbMinAvgMax.TabStop = true;
            this.rbMinAvgMax.UseVisualStyleBackColor = true;
            // 
            // LegendSampleValueModesControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panelAutoSettings);
            this.Controls.Add(this.checkBoxUseAutomatic);
            this.Name = "LegendSampleValueModesControl";
            this.panelAutoSettings.ResumeLayout(false);
            this.groupBoxGlaettung.ResumeLayout(false);
            this.groupBoxGlaettung.PerformLayout();
            this.groupBoxWerteauswahl.ResumeLayout(false);
            this.groupBoxWerteauswahl.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private CheckBox checkBoxUseAutomatic;
        private Panel panelAutoSettings;
        private GroupBox groupBoxGlaettung;
        private RadioButton rbGlaetten;
        private RadioButton rbExakt;
        private GroupBox groupBoxWerteauswahl;
        private RadioButton rbAequidistant;
        private RadioButton rbMinAvgMax;
    }
}
