namespace BriveVik.Maps.Analysis.Recordbased.Geocoder.UI {
    partial class GeocoderChooser {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Alle verwendeten Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeocoderChooser));
            this.panelOben = new System.Windows.Forms.Panel();
            this.rbMapObjectGeocoder = new System.Windows.Forms.RadioButton();
            this.rbLatLonGeocoder = new System.Windows.Forms.RadioButton();
            this.horizontalRuleDaten = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.tpMapObjectGeocoder = new System.Windows.Forms.TabPage();
            this.panelMapObjectGeocoder = new BriveVik.Maps.Analysis.Recordbased.Geocoder.UI.MapObjectGeocoderSettings();
            this.tpLatLonGeocoder = new System.Windows.Forms.TabPage();
            this.panelLatLonGeocoder = new BriveVik.Maps.Analysis.Recordbased.Geocoder.UI.LatLonGeocoderSettings();
            this.cardLayoutPanelGeocoders = new BriveVik.Common.Controls.Containers.CardLayoutPanel();
            this.panelUnten = new System.Windows.Forms.Panel();
            this.buttonSwitchGeocoder = new System.Windows.Forms.Button();
            this.localizedTextSwitchKeyGeocoder = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.panelOben.SuspendLayout();
            this.tpMapObjectGeocoder.SuspendLayout();
            this.tpLatLonGeocoder.SuspendLayout();
            this.cardLayoutPanelGeocoders.SuspendLayout();
            this.panelUnten.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelOben
            // 
            this.panelOben.Controls.Add(this.rbMapObjectGeocoder);
            this.panelOben.Controls.Add(this.rbLatLonGeocoder);
            this.panelOben.Controls.Add(this.horizontalRuleDaten);
            resources.ApplyResources(this.panelOben, "panelOben");
            this.panelOben.Name = "panelOben";
            // 
            // rbMapObjectGeocoder
            // 
            resources.ApplyResources(this.rbMapObjectGeocoder, "rbMapObjectGeocoder");
            this.rbMapObjectGeocoder.Name = "rbMapObjectGeocoder";
            this.rbMapObjectGeocoder.TabStop = true;
            this.rbMapObjectGeocoder.UseVisualStyleBackColor = true;
            this.rbMapObjectGeocoder.CheckedChanged += new System.EventHandler(this.rbMapObjectGeocoder_CheckedChanged);
            // 
            // rbLatLonGeocoder
            // 
            resources.ApplyResources(this.rbLatLonGeocoder, "rbLatLonGeocoder");
            this.rbLatLonGeocoder.Name = "rbLatLonGeocoder";
            this.rbLatLonGeocoder.TabStop = true;
            this.rbLatLonGeocoder.UseVisualStyleBackColor = true;
            this.rbLatLonGeocoder.CheckedChanged += new System.EventHandler(this.rbLatLonGeocoder_CheckedChanged);
            // 
            // horizontalRuleDaten
            // 
            resources.ApplyResources(this.horizontalRuleDaten, "horizontalRuleDaten");
            this.horizontalRuleDaten.Name = "horizontalRuleDaten";
            // 
            // tpMapObjectGeocoder
            // 
            this.tpMapObjectGeocoder.Controls.Add(this.panelMapObjectGeocoder);
            resources.ApplyResources(this.tpMapObjectGeocoder, "tpMapObjectGeocoder");
            this.tpMapObjectGeocoder.Name = "tpMapObjectGeocoder";
            // 
            // panelMapObjectGeocoder
            // 
            resources.ApplyResources(this.panelMapObjectGeocoder, "panelMapObjectGeocoder");
            this.panelMapObjectGeocoder.Name = "panelMapObjectGeocoder";
            // 
            // tpLatLonGeocoder
            // 
            this.tpLatLonGeocoder.Controls.Add(this.panelLatLonGeocoder);
            resources.ApplyResources(this.tpLatLonGeocoder, "tpLatLonGeocoder");
            this.tpLatLonGeocoder.Name = "tpLatLonGeocoder";
            // 
            // panelLatLonGeocoder
            // 
            resources.ApplyResources(this.panelLatLonGeocoder, "panelLatLonGeocoder");
            this.panelLatLonGeocoder.Name = "panelLatLonGeocoder";
            // 
            // cardLayoutPanelGeocoders
            // 
            this.cardLayoutPanelGeocoders.Controls.Add(this.tpMapObjectGeocoder);
            this.cardLayoutPanelGeocoders.Controls.Add(this.tpLatLonGeocoder);
            resources.ApplyResources(this.cardLayoutPanelGeocoders, "cardLayoutPanelGeocoders");
            this.cardLayoutPanelGeocoders.Name = "cardLayoutPanelGeocoders";
            this.cardLayoutPanelGeocoders.SelectedIndex = 0;
            // 
            // panelUnten
            // 
            this.panelUnten.Controls.Add(this.buttonSwitchGeocoder);
            resources.ApplyResources(this.panelUnten, "panelUnten");
            this.panelUnten.Name = "panelUnten";
            // 
            // buttonSwitchGeocoder
            // 
            resources.ApplyResources(this.buttonSwitchGeocoder, "buttonSwitchGeocoder");
            this.buttonSwitchGeocoder.Name = "buttonSwitchGeocoder";
            this.buttonSwitchGeocoder.UseVisualStyleBackColor = true;
            this.buttonSwitchGeocoder.Click += new System.EventHandler(this.buttonSwitchGeocoder_Click);
            // 
            // localizedTextSwitchKeyGeocoder
            // 
            resources.ApplyResources(this.localizedTextSwitchKeyGeocoder, "localizedTextSwitchKeyGeocoder");
            // 
            // GeocoderChooser
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.cardLayoutPanelGeocoders);
            this.Controls.Add(this.panelOben);
            this.Controls.Add(this.panelUnten);
            this.Name = "GeocoderChooser";
            this.panelOben.ResumeLayout(false);
            this.panelOben.PerformLayout();
            this.tpMapObjectGeocoder.ResumeLayout(false);
            this.tpLatLonGeocoder.ResumeLayout(false);
            this.cardLayoutPanelGeocoders.ResumeLayout(false);
            this.panelUnten.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelOben;
        private System.Windows.Forms.RadioButton rbMapObjectGeocoder;
        private System.Windows.Forms.RadioButton rbLatLonGeocoder;
        protected BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRuleDaten;
        private BriveVik.Common.Controls.Containers.CardLayoutPanel cardLayoutPanelGeocoders;
        private LatLonGeocoderSettings panelLatLonGeocoder;
        private MapObjectGeocoderSettings panelMapObjectGeocoder;
        private System.Windows.Forms.TabPage tpMapObjectGeocoder;
        private System.Windows.Forms.TabPage tpLatLonGeocoder;
        private System.Windows.Forms.Panel panelUnten;
        private System.Windows.Forms.Button buttonSwitchGeocoder;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextSwitchKeyGeocoder;
    }
}
