namespace BriveVik.Easymap.Controls.Kopplung.GeocoderChooser.UI
{
  partial class MapObjectGeocoderSettings
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    #region Component Designer generated code

    // NOTE: Die folgende Prozedur ist für den Windows Form-Designer erforderlich
    // Sie kann mit dem Windows Form-Designer modifiziert werden.
    // Verwenden Sie nicht den Code-Editor zur Bearbeitung.
    private void InitializeComponent()
    {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MapObjectGeocoderSettings));
            this.labelTabelle = new System.Windows.Forms.Label();
            this.labelKarte = new System.Windows.Forms.Label();
            this.imageComboBoxKarten = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxTree();
            this.imageComboBoxTabelle = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxTree();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cbLayer = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
            this.cbMatchColumn = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
            this.panelZuordnungsergebnis = new BriveVik.Easymap.Controls.Kopplung.GeocoderChooser.UI.Controls.PanelWithRoundFrame();
            this.matchStatistik1 = new BriveVik.Maps.Analysis.Common.UI.MiniMatchStatistik();
            this.panel1 = new System.Windows.Forms.Panel();
            this.linkLabelZuordnungsDetails = new System.Windows.Forms.LinkLabel();
            this.labelZuordnungsergebnis = new System.Windows.Forms.Label();
            this.bindingDisplay1 = new BriveVik.Easymap.Controls.Kopplung.GeocoderChooser.UI.Controls.BindingDisplay();
            this.labelEbene = new System.Windows.Forms.Label();
            this.labelGebietsnummer = new System.Windows.Forms.Label();
            this.localizedTextSwitchKeyGeocoder = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.panelLeftBoxes = new BriveVik.Common.Controls.Containers.StackPanel();
            this.panelRightBoxes = new BriveVik.Common.Controls.Containers.StackPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panelZuordnungsanzeige = new System.Windows.Forms.Panel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.panelZuordnungsergebnis.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panelLeftBoxes.SuspendLayout();
            this.panelRightBoxes.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panelZuordnungsanzeige.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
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
            this.imageComboBoxKarten.AutosizeDropDownWidth = false;
            this.imageComboBoxKarten.DefaultDropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.Right;
            resources.ApplyResources(this.imageComboBoxKarten, "imageComboBoxKarten");
            this.imageComboBoxKarten.DropDownControl = null;
            this.imageComboBoxKarten.Name = "imageComboBoxKarten";
            this.imageComboBoxKarten.SelectedItemChanged += new System.EventHandler(this.imageComboBoxKarten_SelectedItemChanged);
            // 
            // imageComboBoxTabelle
            // 
            this.imageComboBoxTabelle.AutosizeDropDownWidth = false;
            this.imageComboBoxTabelle.DefaultDropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.Right;
            resources.ApplyResources(this.imageComboBoxTabelle, "imageComboBoxTabelle");
            this.imageComboBoxTabelle.DropDownControl = null;
            this.imageComboBoxTabelle.Name = "imageComboBoxTabelle";
            this.imageComboBoxTabelle.SelectedItemChanged += new System.EventHandler(this.imageComboBoxTabelle_SelectedItemChanged);
            // 
            // cbLayer
            // 
            resources.ApplyResources(this.cbLayer, "cbLayer");
            this.cbLayer.Name = "cbLayer";
            this.cbLayer.SelectedItemChanged += new System.EventHandler(this.cbLayer_SelectedIndexChanged);
            // 
            // cbMatchColumn
            // 
            resources.ApplyResources(this.cbMatchColumn, "cbMatchColumn");
            this.cbMatchColumn.Name = "cbMatchColumn";
            this.cbMatchColumn.SelectedItemChanged += new System.EventHandler(this.cbMatchColumn_SelectedIndexChanged);
            // 
            // panelZuordnungsergebnis
            // 
            this.panelZuordnungsergebnis.Controls.Add(this.matchStatistik1);
            this.panelZuordnungsergebnis.Controls.Add(this.panel1);
            this.panelZuordnungsergebnis.Controls.Add(this.labelZuordnungsergebnis);
            resources.ApplyResources(this.panelZuordnungsergebnis, "panelZuordnungsergebnis");
            this.panelZuordnungsergebnis.Name = "panelZuordnungsergebnis";
            // 
            // matchStatistik1
            // 
            this.matchStatistik1.AutoSizeAmpel = true;
            resources.ApplyResources(this.matchStatistik1, "matchStatistik1");
            this.matchStatistik1.Name = "matchStatistik1";
            this.matchStatistik1.ThreadedCalculation = true;
            this.matchStatistik1.VisualMode = true;
            this.matchStatistik1.MatchCalculated += new System.EventHandler(this.matchStatistik1_MatchCalculated);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.linkLabelZuordnungsDetails);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // linkLabelZuordnungsDetails
            // 
            resources.ApplyResources(this.linkLabelZuordnungsDetails, "linkLabelZuordnungsDetails");
            this.linkLabelZuordnungsDetails.Name = "linkLabelZuordnungsDetails";
            this.linkLabelZuordnungsDetails.TabStop = true;
            this.linkLabelZuordnungsDetails.Click += new System.EventHandler(this.btnShowMatchDetails_Click);
            // 
            // labelZuordnungsergebnis
            // 
            resources.ApplyResources(this.labelZuordnungsergebnis, "labelZuordnungsergebnis");
            this.labelZuordnungsergebnis.Name = "labelZuordnungsergebnis";
            // 
            // bindingDisplay1
            // 
            this.bindingDisplay1.ConnectLeft = null;
            this.bindingDisplay1.ConnectRight = null;
            this.bindingDisplay1.LabelWith = null;
            resources.ApplyResources(this.bindingDisplay1, "bindingDisplay1");
            this.bindingDisplay1.Name = "bindingDisplay1";
            // 
            // labelEbene
            // 
            resources.ApplyResources(this.labelEbene, "labelEbene");
            this.labelEbene.Name = "labelEbene";
            // 
            // labelGebietsnummer
            // 
            resources.ApplyResources(this.labelGebietsnummer, "labelGebietsnummer");
            this.labelGebietsnummer.Name = "labelGebietsnummer";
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
            this.panelLeftBoxes.Controls.Add(this.labelGebietsnummer);
            this.panelLeftBoxes.Controls.Add(this.cbMatchColumn);
            this.panelLeftBoxes.Name = "panelLeftBoxes";
            // 
            // panelRightBoxes
            // 
            resources.ApplyResources(this.panelRightBoxes, "panelRightBoxes");
            this.panelRightBoxes.Controls.Add(this.labelKarte);
            this.panelRightBoxes.Controls.Add(this.imageComboBoxKarten);
            this.panelRightBoxes.Controls.Add(this.labelEbene);
            this.panelRightBoxes.Controls.Add(this.cbLayer);
            this.panelRightBoxes.Name = "panelRightBoxes";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.panelRightBoxes, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.panelLeftBoxes, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // panelZuordnungsanzeige
            // 
            this.panelZuordnungsanzeige.Controls.Add(this.bindingDisplay1);
            this.panelZuordnungsanzeige.Controls.Add(this.panelZuordnungsergebnis);
            resources.ApplyResources(this.panelZuordnungsanzeige, "panelZuordnungsanzeige");
            this.panelZuordnungsanzeige.Name = "panelZuordnungsanzeige";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.panelZuordnungsanzeige, 1, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // MapObjectGeocoderSettings
            // 
            this.Controls.Add(this.tableLayoutPanel2);
            this.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this, "$this");
            this.Name = "MapObjectGeocoderSettings";
            this.panelZuordnungsergebnis.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panelLeftBoxes.ResumeLayout(false);
            this.panelLeftBoxes.PerformLayout();
            this.panelRightBoxes.ResumeLayout(false);
            this.panelRightBoxes.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panelZuordnungsanzeige.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

    }

    #endregion

    protected Common.Controls.UIElements.TypeDescriptionComboBoxTree imageComboBoxTabelle;
    protected System.Windows.Forms.ToolTip toolTip1;
    protected Maps.Analysis.Common.UI.MiniMatchStatistik matchStatistik1;
    protected Common.Controls.UIElements.TypeDescriptionComboBoxFlat cbMatchColumn;
    protected System.Windows.Forms.Label labelGebietsnummer;
    protected Common.Controls.UIElements.TypeDescriptionComboBoxFlat cbLayer;
    protected System.Windows.Forms.Label labelEbene;
    private Controls.BindingDisplay bindingDisplay1;
    private Controls.PanelWithRoundFrame panelZuordnungsergebnis;
    private System.Windows.Forms.Label labelZuordnungsergebnis;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.LinkLabel linkLabelZuordnungsDetails;
    private Common.Controls.Localization.LocalizedText localizedTextSwitchKeyGeocoder;
    protected System.Windows.Forms.Label labelTabelle;
    protected System.Windows.Forms.Label labelKarte;
    protected Common.Controls.UIElements.TypeDescriptionComboBoxTree imageComboBoxKarten;
    private Common.Controls.Containers.StackPanel panelLeftBoxes;
    private Common.Controls.Containers.StackPanel panelRightBoxes;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.Panel panelZuordnungsanzeige;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
  }
}
