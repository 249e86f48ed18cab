using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Classify.WinForms.TabbedEditCtrl
{
    public partial class UniformKlassifizierungCtrlNewStyle
    {
        private System.ComponentModel.IContainer components;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextStartAuswaehlen;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextDefaultProperty;
        private System.Windows.Forms.ToolTip toolTip1;
        private BriveVik.Common.Controls.PropertyEditors.SettingsGrid settingsGrid1;
        private BriveVik.Common.Controls.PropertyEditors.SettingsGridItem settingsGridItemAuchOhneDatenwert;
        private BriveVik.Classify.EditKlassenList klassenliste;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UniformKlassifizierungCtrlNewStyle));
            this.localizedTextStartAuswaehlen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextDefaultProperty = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.settingsGrid1 = new BriveVik.Common.Controls.PropertyEditors.SettingsGrid();
            this.settingsGridItemAuchOhneDatenwert = new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem();
            this.klassenliste = new BriveVik.Classify.EditKlassenList();
            ((System.ComponentModel.ISupportInitialize)(this.settingsGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // settingsGrid1
            // 
            resources.ApplyResources(this.localizedTextStartAuswaehlen, "localizedTextStartAuswaehlen");
            resources.ApplyResources(this.localizedTextDefaultProperty, "localizedTextDefaultProperty");
            resources.ApplyResources(this.settingsGrid1, "settingsGrid1");
            this.settingsGrid1.GridItems.AddRange(new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem[] {
            this.settingsGridItemAuchOhneDatenwert});
            this.settingsGrid1.Name = "settingsGrid1";
            // 
            // settingsGridItemAuchOhneDatenwert
            // 
            resources.ApplyResources(this.settingsGridItemAuchOhneDatenwert, "settingsGridItemAuchOhneDatenwert");
            this.settingsGridItemAuchOhneDatenwert.PropertyValueChanged += new System.EventHandler(this.settingsGridItemAuchOhneDatenwert_PropertyValueChanged);
            // 
            // klassenliste
            // 
            this.klassenliste.CustomTagType = null;
            resources.ApplyResources(this.klassenliste, "klassenliste");
            this.klassenliste.EditedFeature = BriveVik.Classify.EditedFeature.COLOR;
            this.klassenliste.AllowShowSum = false;
            this.klassenliste.Name = "klassenliste";
            // 
            // UniformKlassifizierungCtrlNewStyle
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.klassenliste);
            this.Controls.Add(this.settingsGrid1);
            this.Name = "UniformKlassifizierungCtrlNewStyle";
            ((System.ComponentModel.ISupportInitialize)(this.settingsGrid1)).EndInit();
            this.ResumeLayout(false);

        }

    }
}
