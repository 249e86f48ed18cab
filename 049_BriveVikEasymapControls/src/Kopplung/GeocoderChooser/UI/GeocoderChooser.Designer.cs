namespace BriveVik.Easymap.Controls.Kopplung.GeocoderChooser.UI {
	partial class GeocoderChooser {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeocoderChooser));
			this.panelOben = new System.Windows.Forms.Panel();
			this.horizontalRuleDaten = new BriveVik.Common.Controls.Boxes.HorizontalRule();
			this.panelZeileItemPanel = new System.Windows.Forms.Panel();
			this.itemPanel1 = new BriveVik.Common.Controls.RadioButtonGroups.ImageRadioButtonList();
			this.itemPanelItemGebietsnummer = new BriveVik.Common.Controls.RadioButtonGroups.RadioButtonItem();
			this.itemPanelItemLatLon = new BriveVik.Common.Controls.RadioButtonGroups.RadioButtonItem();
			this.tpMapObjectGeocoder = new System.Windows.Forms.TabPage();
			this.panelMapObjectGeocoder = new MapObjectGeocoderSettings();
			this.tpLatLonGeocoder = new System.Windows.Forms.TabPage();
			this.panelLatLonGeocoder = new LatLonGeocoderSettings();
			this.cardLayoutPanelGeocoders = new BriveVik.Common.Controls.Containers.CardLayoutPanel();
			this.panelUnten = new System.Windows.Forms.Panel();
			this.buttonSwitchGeocoder = new System.Windows.Forms.Button();
			this.localizedTextSwitchKeyGeocoder = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.panelOben.SuspendLayout();
			this.panelZeileItemPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.itemPanel1)).BeginInit();
			this.tpMapObjectGeocoder.SuspendLayout();
			this.tpLatLonGeocoder.SuspendLayout();
			this.cardLayoutPanelGeocoders.SuspendLayout();
			this.panelUnten.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelOben
			// 
			resources.ApplyResources(this.panelOben, "panelOben");
			this.panelOben.Controls.Add(this.horizontalRuleDaten);
			this.panelOben.Controls.Add(this.panelZeileItemPanel);
			this.panelOben.Name = "panelOben";
			// 
			// horizontalRuleDaten
			// 
			resources.ApplyResources(this.horizontalRuleDaten, "horizontalRuleDaten");
			this.horizontalRuleDaten.Name = "horizontalRuleDaten";
			// 
			// panelZeileItemPanel
			// 
			resources.ApplyResources(this.panelZeileItemPanel, "panelZeileItemPanel");
			this.panelZeileItemPanel.Controls.Add(this.itemPanel1);
			this.panelZeileItemPanel.Name = "panelZeileItemPanel";
			// 
			// itemPanel1
			// 
			resources.ApplyResources(this.itemPanel1, "itemPanel1");
			this.itemPanel1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
			this.itemPanel1.ImageSize = new System.Drawing.Size(30, 30);
			this.itemPanel1.Items.AddRange(new BriveVik.Common.Controls.RadioButtonGroups.RadioButtonItem[] {
            this.itemPanelItemGebietsnummer,
            this.itemPanelItemLatLon});
			this.itemPanel1.Name = "itemPanel1";
			this.itemPanel1.CheckedItemChanged += new System.EventHandler(this.ItemPanel1_CheckedItemChanged);
			// 
			// itemPanelItemGebietsnummer
			// 
			this.itemPanelItemGebietsnummer.FlowBreak = true;
			resources.ApplyResources(this.itemPanelItemGebietsnummer, "itemPanelItemGebietsnummer");
			// 
			// itemPanelItemLatLon
			// 
			this.itemPanelItemLatLon.FlowBreak = true;
			resources.ApplyResources(this.itemPanelItemLatLon, "itemPanelItemLatLon");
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
			this.panelLatLonGeocoder.AllowTextColumnsForLatLon = false;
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
			this.panelZeileItemPanel.ResumeLayout(false);
			this.panelZeileItemPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.itemPanel1)).EndInit();
			this.tpMapObjectGeocoder.ResumeLayout(false);
			this.tpLatLonGeocoder.ResumeLayout(false);
			this.cardLayoutPanelGeocoders.ResumeLayout(false);
			this.panelUnten.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		private System.Windows.Forms.Panel panelOben;
		protected BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRuleDaten;
		private BriveVik.Common.Controls.Containers.CardLayoutPanel cardLayoutPanelGeocoders;
		private LatLonGeocoderSettings panelLatLonGeocoder;
		private MapObjectGeocoderSettings panelMapObjectGeocoder;
		private System.Windows.Forms.TabPage tpMapObjectGeocoder;
		private System.Windows.Forms.TabPage tpLatLonGeocoder;
		private System.Windows.Forms.Panel panelUnten;
		private System.Windows.Forms.Button buttonSwitchGeocoder;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextSwitchKeyGeocoder;
		private BriveVik.Common.Controls.RadioButtonGroups.ImageRadioButtonList itemPanel1;
		private BriveVik.Common.Controls.RadioButtonGroups.RadioButtonItem itemPanelItemGebietsnummer;
		private BriveVik.Common.Controls.RadioButtonGroups.RadioButtonItem itemPanelItemLatLon;
		private System.Windows.Forms.Panel panelZeileItemPanel;
	}
}
