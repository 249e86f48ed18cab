namespace BriveVik.Easymap.Controls.Kopplung.GeocoderChooser.UI {
    using System;
    using System.Windows.Forms;
    
    partial class LatLonGeocoderSettings {       

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected System.Windows.Forms.Label labelLat;
        protected BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxTree imageComboBoxTabelle;
        protected System.Windows.Forms.ToolTip toolTip1;

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LatLonGeocoderSettings));
            this.labelTabelle = new System.Windows.Forms.Label();
            this.labelKarte = new System.Windows.Forms.Label();
            this.imageComboBoxKarten = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxTree();
            this.imageComboBoxTabelle = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxTree();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cbLat = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
            this.cbLon = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
            this.labelLat = new System.Windows.Forms.Label();
            this.labelLon = new System.Windows.Forms.Label();
            this.localizedTextSwitchKeyGeocoder = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.panelLeftBoxes = new BriveVik.Common.Controls.Containers.StackPanel();
            this.panelRightBoxes = new BriveVik.Common.Controls.Containers.StackPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.localizedTextErrKoordinatenUngeeignet = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.latLonQualityCheck1 = new BriveVik.Easymap.Controls.Kopplung.GeocoderChooser.UI.Controls.LatLonQualityDisplay();
            this.panelLeftBoxes.SuspendLayout();
            this.panelRightBoxes.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelTabelle
            // 
            resources.ApplyResources(this.labelTabelle, "labelTabelle");
            this.labelTabelle.Name = "labelTabelle";
            // 
            // labelKarte
            // 
            resources.ApplyResources(this.labelKarte, "labelKarte");
            this.labelKarte.Name = "labelKarte";
            // 
            // imageComboBoxKarten
            // 
            resources.ApplyResources(this.imageComboBoxKarten, "imageComboBoxKarten");
            this.imageComboBoxKarten.AutosizeDropDownWidth = false;
            this.imageComboBoxKarten.DefaultDropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.Right;
            this.imageComboBoxKarten.DropDownControl = null;
            this.imageComboBoxKarten.Name = "imageComboBoxKarten";
            this.imageComboBoxKarten.SelectedItemChanged += new System.EventHandler(this.imageComboBoxKarten_SelectedItemChanged);
            // 
            // imageComboBoxTabelle
            // 
            resources.ApplyResources(this.imageComboBoxTabelle, "imageComboBoxTabelle");
            this.imageComboBoxTabelle.AutosizeDropDownWidth = false;
            this.imageComboBoxTabelle.DefaultDropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.Right;
            this.imageComboBoxTabelle.DropDownControl = null;
            this.imageComboBoxTabelle.Name = "imageComboBoxTabelle";
            this.imageComboBoxTabelle.SelectedItemChanged += new System.EventHandler(this.imageComboBoxTabelle_SelectedItemChanged);
            // 
            // cbLat
            // 
            resources.ApplyResources(this.cbLat, "cbLat");
            this.cbLat.Name = "cbLat";
            this.toolTip1.SetToolTip(this.cbLat, resources.GetString("cbLat.ToolTip"));
            this.cbLat.SelectedItemChanged += new System.EventHandler(this.cbLat_SelectedItemChanged);
            // 
            // cbLon
            // 
            resources.ApplyResources(this.cbLon, "cbLon");
            this.cbLon.Name = "cbLon";
            this.toolTip1.SetToolTip(this.cbLon, resources.GetString("cbLon.ToolTip"));
            this.cbLon.SelectedItemChanged += new System.EventHandler(this.cbLon_SelectedItemChanged);
            // 
            // labelLat
            // 
            resources.ApplyResources(this.labelLat, "labelLat");
            this.labelLat.Name = "labelLat";
            // 
            // labelLon
            // 
            resources.ApplyResources(this.labelLon, "labelLon");
            this.labelLon.Name = "labelLon";
            // 
            // localizedTextSwitchKeyGeocoder
            // 
            resources.ApplyResources(this.localizedTextSwitchKeyGeocoder, "localizedTextSwitchKeyGeocoder");
            // 
            // panelLeftBoxes
            // 
            resources.ApplyResources(this.panelLeftBoxes, "panelLeftBoxes");
            this.panelLeftBoxes.Controls.Add(this.labelTabelle);
            this.panelLeftBoxes.Controls.Add(this.imageComboBoxTabelle);
            this.panelLeftBoxes.Controls.Add(this.labelLat);
            this.panelLeftBoxes.Controls.Add(this.cbLat);
            this.panelLeftBoxes.Controls.Add(this.labelLon);
            this.panelLeftBoxes.Controls.Add(this.cbLon);
            this.panelLeftBoxes.Name = "panelLeftBoxes";
            // 
            // panelRightBoxes
            // 
            resources.ApplyResources(this.panelRightBoxes, "panelRightBoxes");
            this.panelRightBoxes.Controls.Add(this.labelKarte);
            this.panelRightBoxes.Controls.Add(this.imageComboBoxKarten);
            this.panelRightBoxes.Name = "panelRightBoxes";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.panelLeftBoxes, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panelRightBoxes, 2, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // localizedTextErrKoordinatenUngeeignet
            // 
            resources.ApplyResources(this.localizedTextErrKoordinatenUngeeignet, "localizedTextErrKoordinatenUngeeignet");
            // 
            // latLonQualityCheck1
            // 
            resources.ApplyResources(this.latLonQualityCheck1, "latLonQualityCheck1");
            this.latLonQualityCheck1.Name = "latLonQualityCheck1";
            // 
            // LatLonGeocoderSettings
            // 
            this.Controls.Add(this.latLonQualityCheck1);
            this.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this, "$this");
            this.Name = "LatLonGeocoderSettings";
            this.panelLeftBoxes.ResumeLayout(false);
            this.panelLeftBoxes.PerformLayout();
            this.panelRightBoxes.ResumeLayout(false);
            this.panelRightBoxes.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        protected System.Windows.Forms.Label labelTabelle;
        protected System.Windows.Forms.Label labelKarte;
        protected BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxTree imageComboBoxKarten;
        protected BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat cbLon;
        protected System.Windows.Forms.Label labelLon;
        protected BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat cbLat;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextSwitchKeyGeocoder;
        private TableLayoutPanel tableLayoutPanel1;
        private BriveVik.Common.Controls.Containers.StackPanel panelLeftBoxes;
        private BriveVik.Common.Controls.Containers.StackPanel panelRightBoxes;
        private Kopplung.GeocoderChooser.UI.Controls.LatLonQualityDisplay latLonQualityCheck1;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextErrKoordinatenUngeeignet;
    }
}
