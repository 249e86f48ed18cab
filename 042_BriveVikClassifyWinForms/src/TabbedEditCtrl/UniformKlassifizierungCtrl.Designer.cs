using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Classify.WinForms.TabbedEditCtrl
{
    public partial class UniformKlassifizierungCtrl
    {
        private System.ComponentModel.IContainer components;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextStartAuswaehlen;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextDefaultProperty;
        private System.Windows.Forms.ToolTip toolTip1;
        private BriveVik.Common.Controls.PropertyEditors.SettingsGrid settingsGrid1;
        private BriveVik.Common.Controls.PropertyEditors.SettingsGridItem settingsGridItemSize;
        private BriveVik.Common.Controls.PropertyEditors.SettingsGridItem settingsGridItemColor;
        private BriveVik.Common.Controls.PropertyEditors.SettingsGridItem settingsGridItemOther;
        private BriveVik.Common.Controls.PropertyEditors.SettingsGridItem settingsGridItemAuchOhneDatenwert;
        private BriveVik.Common.Controls.PropertyEditors.SettingsGridItem settingsGridItemKlassenbezeichnung;
        private BriveVik.Common.Controls.PropertyEditors.SettingsGridCategoryItem settingsGridCategoryItemEinheitlicheDarstellung;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UniformKlassifizierungCtrl));
            this.localizedTextStartAuswaehlen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextDefaultProperty = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.settingsGrid1 = new BriveVik.Common.Controls.PropertyEditors.SettingsGrid();
            this.settingsGridCategoryItemEinheitlicheDarstellung = new BriveVik.Common.Controls.PropertyEditors.SettingsGridCategoryItem();
            this.settingsGridItemSize = new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem();
            this.settingsGridItemColor = new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem();
            this.settingsGridItemOther = new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem();
            this.settingsGridItemAuchOhneDatenwert = new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem();
            this.settingsGridItemKlassenbezeichnung = new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem();
            ((System.ComponentModel.ISupportInitialize)(this.settingsGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // settingsGrid1
            // 
            resources.ApplyResources(this.localizedTextStartAuswaehlen, "localizedTextStartAuswaehlen");
            resources.ApplyResources(this.localizedTextDefaultProperty, "localizedTextDefaultProperty");
            resources.ApplyResources(this.settingsGrid1, "settingsGrid1");
            this.settingsGrid1.GridItems.AddRange(new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem[] {
            this.settingsGridCategoryItemEinheitlicheDarstellung,
            this.settingsGridItemSize,
            this.settingsGridItemColor,
            this.settingsGridItemOther,
            this.settingsGridItemAuchOhneDatenwert,
            this.settingsGridItemKlassenbezeichnung});
            this.settingsGrid1.Name = "settingsGrid1";
            // 
            // settingsGridCategoryItemEinheitlicheDarstellung
            // 
            resources.ApplyResources(this.settingsGridCategoryItemEinheitlicheDarstellung, "settingsGridCategoryItemEinheitlicheDarstellung");
            this.settingsGridCategoryItemEinheitlicheDarstellung.ReadOnly = true;
            // 
            // settingsGridItemSize
            // 
            resources.ApplyResources(this.settingsGridItemSize, "settingsGridItemSize");
            this.settingsGridItemSize.PropertyValueChanged += new System.EventHandler(this.settingsGridItemSize_PropertyValueChanged);
            // 
            // settingsGridItemColor
            // 
            resources.ApplyResources(this.settingsGridItemColor, "settingsGridItemColor");
            this.settingsGridItemColor.PropertyValueChanged += new System.EventHandler(this.settingsGridItemColor_PropertyValueChanged);
            // 
            // settingsGridItemOther
            // 
            resources.ApplyResources(this.settingsGridItemOther, "settingsGridItemOther");
            this.settingsGridItemOther.PropertyValueChanged += new System.EventHandler(this.settingsGridItemOther_PropertyValueChanged);
            // 
            // settingsGridItemAuchOhneDatenwert
            // 
            resources.ApplyResources(this.settingsGridItemAuchOhneDatenwert, "settingsGridItemAuchOhneDatenwert");
            this.settingsGridItemAuchOhneDatenwert.PropertyValueChanged += new System.EventHandler(this.settingsGridItemAuchOhneDatenwert_PropertyValueChanged);
            // 
            // settingsGridItemKlassenbezeichnung
            // 
            resources.ApplyResources(this.settingsGridItemKlassenbezeichnung, "settingsGridItemKlassenbezeichnung");
            this.settingsGridItemKlassenbezeichnung.PropertyValueChanged += new System.EventHandler(this.settingsGridItemKlassenbezeichnung_PropertyValueChanged);
            // 
            // UniformKlassifizierungCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.settingsGrid1);
            this.Name = "UniformKlassifizierungCtrl";
            ((System.ComponentModel.ISupportInitialize)(this.settingsGrid1)).EndInit();
            this.ResumeLayout(false);

        }

    }

    class AuchOhneDatenwertConverter : BoolTypeConverter
    {
        public AuchOhneDatenwertConverter()
            : base(Properties.Resources.txtDarstellen, Properties.Resources.txtNichtDarstellen)
        {
        }
    }
}
