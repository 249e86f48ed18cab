namespace BriveVik.Easymap.Aggregation.UI.Dialogs.Farboptimierung
{
	partial class PageFarboptimierung
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose( bool disposing )
		{
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( PageFarboptimierung ) );
			this.rbFarbsatz = new System.Windows.Forms.RadioButton();
			this.rbBunt = new System.Windows.Forms.RadioButton();
			this.rbHierarchisch = new System.Windows.Forms.RadioButton();
			this.grpFarbbeispiel = new System.Windows.Forms.GroupBox();
			this.panel1 = new PanelFarbbeispiel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.sliderSaettigung = new System.Windows.Forms.TrackBar();
			this.label5 = new System.Windows.Forms.Label();
			this.sliderHelligkeit = new System.Windows.Forms.TrackBar();
			this.label4 = new System.Windows.Forms.Label();
			this.txSaettigung = new System.Windows.Forms.NumericUpDown();
			this.txHelligkeit = new System.Windows.Forms.NumericUpDown();
			this.pictureBoxSaettigungsverlauf = new System.Windows.Forms.PictureBox();
			this.pictureBoxHelligkeitsverlauf = new System.Windows.Forms.PictureBox();
			this.dataGridView1 = new System.Windows.Forms.DataGridView();
			this.ColFarbe = new BriveVik.Common.Controls.DataGridView.ColorColumn();
			this.valueSynchronizer1 = new BriveVik.Common.Controls.Connectors.ControlValueSynchronizer( this.components );
			this.valueSynchronizer2 = new BriveVik.Common.Controls.Connectors.ControlValueSynchronizer( this.components );
			this.cardLayoutPanel1 = new BriveVik.Common.Controls.Containers.CardLayoutPanel();
			this.tabPageHLSEinstellung = new System.Windows.Forms.TabPage();
			this.button1 = new System.Windows.Forms.Button();
			this.tabPageBenutzerdefinierteFarben = new System.Windows.Forms.TabPage();
			this.panelFarbsatzOptionen = new System.Windows.Forms.Panel();
			this.rbFarbsatzOptBalancePriority = new System.Windows.Forms.RadioButton();
			this.rbFarbsatzOptLowIndexPriority = new System.Windows.Forms.RadioButton();
			this.panelHinweis = new BriveVik.Common.Controls.Textfields.HintPanel();
			this.toolStripBenutzerdefFarben = new BriveVik.Common.Controls.Toolstrips.DefaultSizeToolStrip();
			this.toolStripDropDownButton1 = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripSplitButton();
			this.weitereFarbeHinzufügenToolStripMenuItem = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
			this.markierteZeilenLöschenToolStripMenuItem = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
			this.nachObenSchiebenToolStripMenuItem = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
			this.nachUntenSchiebenToolStripMenuItem = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.diskreteFarbenGenerierenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.farbenLadenToolStripMenuItem = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
			this.farbenSpeichernToolStripMenuItem = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
			this.horizontalRuleDaten = new BriveVik.Common.Controls.Boxes.HorizontalRule();
			this.tabPageHierarchisch = new System.Windows.Forms.TabPage();
			this.labelUebergeordneteEbene = new System.Windows.Forms.Label();
			this.cbUebergeordneteEbene = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.panelFarbbeispiel1 = new PanelFarbbeispiel();
			this.openPalFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.savePalFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.labelRbHierarchisch = new BriveVik.Common.Controls.Textfields.FormattableLabel();
			this.labelRbFrei = new BriveVik.Common.Controls.Textfields.FormattableLabel();
			this.labelRbBenutzerdefiniert = new BriveVik.Common.Controls.Textfields.FormattableLabel();
			this.locTxUebergeordneteGebieteDat = new BriveVik.Common.Controls.Localization.LocalizedText( this.components );
			this.controlLabelConnectorBunt = new BriveVik.Common.Controls.Connectors.ControlLabelConnector( this.components );
			this.controlLabelConnectorBenutzerdefiniert = new BriveVik.Common.Controls.Connectors.ControlLabelConnector( this.components );
			this.controlLabelConnectorHierarchisch = new BriveVik.Common.Controls.Connectors.ControlLabelConnector( this.components );
			this.localizedTextFilterPaletten = new BriveVik.Common.Controls.Localization.LocalizedText( this.components );
			this.grpFarbbeispiel.SuspendLayout();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.sliderSaettigung)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sliderHelligkeit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txSaettigung)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txHelligkeit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxSaettigungsverlauf)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxHelligkeitsverlauf)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
			this.cardLayoutPanel1.SuspendLayout();
			this.tabPageHLSEinstellung.SuspendLayout();
			this.tabPageBenutzerdefinierteFarben.SuspendLayout();
			this.panelFarbsatzOptionen.SuspendLayout();
			this.toolStripBenutzerdefFarben.SuspendLayout();
			this.tabPageHierarchisch.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// rbFarbsatz
			// 
			resources.ApplyResources( this.rbFarbsatz, "rbFarbsatz" );
			this.rbFarbsatz.Name = "rbFarbsatz";
			this.rbFarbsatz.TabStop = true;
			this.rbFarbsatz.UseVisualStyleBackColor = true;
			this.rbFarbsatz.CheckedChanged += new System.EventHandler( this.ModusChanged );
			// 
			// rbBunt
			// 
			resources.ApplyResources( this.rbBunt, "rbBunt" );
			this.rbBunt.Checked = true;
			this.rbBunt.Name = "rbBunt";
			this.rbBunt.TabStop = true;
			this.rbBunt.UseVisualStyleBackColor = true;
			this.rbBunt.CheckedChanged += new System.EventHandler( this.ModusChanged );
			// 
			// rbHierarchisch
			// 
			resources.ApplyResources( this.rbHierarchisch, "rbHierarchisch" );
			this.rbHierarchisch.Name = "rbHierarchisch";
			this.rbHierarchisch.TabStop = true;
			this.rbHierarchisch.UseVisualStyleBackColor = true;
			this.rbHierarchisch.CheckedChanged += new System.EventHandler( this.ModusChanged );
			// 
			// grpFarbbeispiel
			// 
			resources.ApplyResources( this.grpFarbbeispiel, "grpFarbbeispiel" );
			this.grpFarbbeispiel.Controls.Add( this.panel1 );
			this.grpFarbbeispiel.Name = "grpFarbbeispiel";
			this.grpFarbbeispiel.TabStop = false;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.Window;
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources( this.panel1, "panel1" );
			this.panel1.Name = "panel1";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add( this.sliderSaettigung );
			this.groupBox1.Controls.Add( this.label5 );
			this.groupBox1.Controls.Add( this.sliderHelligkeit );
			this.groupBox1.Controls.Add( this.label4 );
			this.groupBox1.Controls.Add( this.txSaettigung );
			this.groupBox1.Controls.Add( this.txHelligkeit );
			this.groupBox1.Controls.Add( this.pictureBoxSaettigungsverlauf );
			this.groupBox1.Controls.Add( this.pictureBoxHelligkeitsverlauf );
			resources.ApplyResources( this.groupBox1, "groupBox1" );
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// sliderSaettigung
			// 
			resources.ApplyResources( this.sliderSaettigung, "sliderSaettigung" );
			this.sliderSaettigung.Maximum = 255;
			this.sliderSaettigung.Name = "sliderSaettigung";
			this.sliderSaettigung.TickStyle = System.Windows.Forms.TickStyle.None;
			this.sliderSaettigung.ValueChanged += new System.EventHandler( this.HLSChanged );
			// 
			// label5
			// 
			resources.ApplyResources( this.label5, "label5" );
			this.label5.Name = "label5";
			this.label5.Click += new System.EventHandler( this.label5_Click );
			// 
			// sliderHelligkeit
			// 
			resources.ApplyResources( this.sliderHelligkeit, "sliderHelligkeit" );
			this.sliderHelligkeit.Maximum = 255;
			this.sliderHelligkeit.Name = "sliderHelligkeit";
			this.sliderHelligkeit.TickStyle = System.Windows.Forms.TickStyle.None;
			this.sliderHelligkeit.Value = 255;
			this.sliderHelligkeit.ValueChanged += new System.EventHandler( this.HLSChanged );
			// 
			// label4
			// 
			resources.ApplyResources( this.label4, "label4" );
			this.label4.Name = "label4";
			// 
			// txSaettigung
			// 
			resources.ApplyResources( this.txSaettigung, "txSaettigung" );
			this.txSaettigung.Maximum = new decimal( new int[] { 255, 0, 0, 0 } );
			this.txSaettigung.Name = "txSaettigung";
			this.txSaettigung.ValueChanged += new System.EventHandler( this.HLSChanged );
			// 
			// txHelligkeit
			// 
			resources.ApplyResources( this.txHelligkeit, "txHelligkeit" );
			this.txHelligkeit.Maximum = new decimal( new int[] { 255, 0, 0, 0 } );
			this.txHelligkeit.Name = "txHelligkeit";
			this.txHelligkeit.ValueChanged += new System.EventHandler( this.HLSChanged );
			// 
			// pictureBoxSaettigungsverlauf
			// 
			resources.ApplyResources( this.pictureBoxSaettigungsverlauf, "pictureBoxSaettigungsverlauf" );
			this.pictureBoxSaettigungsverlauf.Image = global::BriveVik.Easymap.Aggregation.Properties.Resources.farbopt_saettigung;
			this.pictureBoxSaettigungsverlauf.Name = "pictureBoxSaettigungsverlauf";
			this.pictureBoxSaettigungsverlauf.TabStop = false;
			// 
			// pictureBoxHelligkeitsverlauf
			// 
			resources.ApplyResources( this.pictureBoxHelligkeitsverlauf, "pictureBoxHelligkeitsverlauf" );
			this.pictureBoxHelligkeitsverlauf.Image = global::BriveVik.Easymap.Aggregation.Properties.Resources.farbopt_helldunkel;
			this.pictureBoxHelligkeitsverlauf.Name = "pictureBoxHelligkeitsverlauf";
			this.pictureBoxHelligkeitsverlauf.TabStop = false;
			// 
			// dataGridView1
			// 
			this.dataGridView1.AllowUserToAddRows = false;
			resources.ApplyResources( this.dataGridView1, "dataGridView1" );
			this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView1.ColumnHeadersVisible = false;
			this.dataGridView1.Columns.AddRange( new System.Windows.Forms.DataGridViewColumn[] {
				this.ColFarbe } );
			this.dataGridView1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.dataGridView1.Name = "dataGridView1";
			// 
			// ColFarbe
			// 
			this.ColFarbe.DefaultValue = global::BriveVik.Drawing.Color.Red;
			this.ColFarbe.FillWeight = 90F;
			resources.ApplyResources( this.ColFarbe, "ColFarbe" );
			this.ColFarbe.Name = "ColFarbe";
			// 
			// valueSynchronizer1
			// 
			this.valueSynchronizer1.NumericUpDown = this.txHelligkeit;
			this.valueSynchronizer1.ScrollBar = null;
			this.valueSynchronizer1.TrackBar = this.sliderHelligkeit;
			// 
			// valueSynchronizer2
			// 
			this.valueSynchronizer2.NumericUpDown = this.txSaettigung;
			this.valueSynchronizer2.ScrollBar = null;
			this.valueSynchronizer2.TrackBar = this.sliderSaettigung;
			// 
			// cardLayoutPanel1
			// 
			resources.ApplyResources( this.cardLayoutPanel1, "cardLayoutPanel1" );
			this.cardLayoutPanel1.Controls.Add( this.tabPageHLSEinstellung );
			this.cardLayoutPanel1.Controls.Add( this.tabPageBenutzerdefinierteFarben );
			this.cardLayoutPanel1.Controls.Add( this.tabPageHierarchisch );
			this.cardLayoutPanel1.Name = "cardLayoutPanel1";
			this.cardLayoutPanel1.SelectedIndex = 0;
			// 
			// tabPageHLSEinstellung
			// 
			this.tabPageHLSEinstellung.BackColor = System.Drawing.SystemColors.Control;
			this.tabPageHLSEinstellung.Controls.Add( this.button1 );
			this.tabPageHLSEinstellung.Controls.Add( this.grpFarbbeispiel );
			this.tabPageHLSEinstellung.Controls.Add( this.groupBox1 );
			resources.ApplyResources( this.tabPageHLSEinstellung, "tabPageHLSEinstellung" );
			this.tabPageHLSEinstellung.Name = "tabPageHLSEinstellung";
			// 
			// button1
			// 
			resources.ApplyResources( this.button1, "button1" );
			this.button1.Name = "button1";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler( this.button1_Click );
			// 
			// tabPageBenutzerdefinierteFarben
			// 
			this.tabPageBenutzerdefinierteFarben.BackColor = System.Drawing.SystemColors.Control;
			this.tabPageBenutzerdefinierteFarben.Controls.Add( this.panelFarbsatzOptionen );
			this.tabPageBenutzerdefinierteFarben.Controls.Add( this.panelHinweis );
			this.tabPageBenutzerdefinierteFarben.Controls.Add( this.toolStripBenutzerdefFarben );
			this.tabPageBenutzerdefinierteFarben.Controls.Add( this.horizontalRuleDaten );
			this.tabPageBenutzerdefinierteFarben.Controls.Add( this.dataGridView1 );
			resources.ApplyResources( this.tabPageBenutzerdefinierteFarben, "tabPageBenutzerdefinierteFarben" );
			this.tabPageBenutzerdefinierteFarben.Name = "tabPageBenutzerdefinierteFarben";
			// 
			// panelFarbsatzOptionen
			// 
			resources.ApplyResources( this.panelFarbsatzOptionen, "panelFarbsatzOptionen" );
			this.panelFarbsatzOptionen.Controls.Add( this.rbFarbsatzOptBalancePriority );
			this.panelFarbsatzOptionen.Controls.Add( this.rbFarbsatzOptLowIndexPriority );
			this.panelFarbsatzOptionen.Name = "panelFarbsatzOptionen";
			// 
			// rbFarbsatzOptBalancePriority
			// 
			resources.ApplyResources( this.rbFarbsatzOptBalancePriority, "rbFarbsatzOptBalancePriority" );
			this.rbFarbsatzOptBalancePriority.Name = "rbFarbsatzOptBalancePriority";
			this.rbFarbsatzOptBalancePriority.TabStop = true;
			this.rbFarbsatzOptBalancePriority.UseVisualStyleBackColor = true;
			// 
			// rbFarbsatzOptLowIndexPriority
			// 
			resources.ApplyResources( this.rbFarbsatzOptLowIndexPriority, "rbFarbsatzOptLowIndexPriority" );
			this.rbFarbsatzOptLowIndexPriority.Name = "rbFarbsatzOptLowIndexPriority";
			this.rbFarbsatzOptLowIndexPriority.TabStop = true;
			this.rbFarbsatzOptLowIndexPriority.UseVisualStyleBackColor = true;
			// 
			// panelHinweis
			// 
			resources.ApplyResources( this.panelHinweis, "panelHinweis" );
			this.panelHinweis.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.panelHinweis.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelHinweis.Name = "panelHinweis";
			// 
			// toolStripBenutzerdefFarben
			// 
			resources.ApplyResources( this.toolStripBenutzerdefFarben, "toolStripBenutzerdefFarben" );
			this.toolStripBenutzerdefFarben.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStripBenutzerdefFarben.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
				this.toolStripDropDownButton1 } );
			this.toolStripBenutzerdefFarben.Name = "toolStripBenutzerdefFarben";
			// 
			// toolStripDropDownButton1
			// 
			this.toolStripDropDownButton1.DropDownItems.AddRange( new System.Windows.Forms.ToolStripItem[] {
				this.weitereFarbeHinzufügenToolStripMenuItem,
				this.markierteZeilenLöschenToolStripMenuItem,
				this.nachObenSchiebenToolStripMenuItem,
				this.nachUntenSchiebenToolStripMenuItem,
				this.toolStripSeparator2,
				this.diskreteFarbenGenerierenToolStripMenuItem,
				this.farbenLadenToolStripMenuItem,
				this.farbenSpeichernToolStripMenuItem } );
			resources.ApplyResources( this.toolStripDropDownButton1, "toolStripDropDownButton1" );
			this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
			this.toolStripDropDownButton1.Padding = new System.Windows.Forms.Padding( 1 );
			this.toolStripDropDownButton1.XamlImageDefinition = global::BriveVik.Common.Resources.Hinzufuegen_16x;
			this.toolStripDropDownButton1.ButtonClick += new System.EventHandler( this.toolStripButtonUserColorsAdd_Click );
			// 
			// weitereFarbeHinzufügenToolStripMenuItem
			// 
			resources.ApplyResources( this.weitereFarbeHinzufügenToolStripMenuItem, "weitereFarbeHinzufügenToolStripMenuItem" );
			this.weitereFarbeHinzufügenToolStripMenuItem.Name = "weitereFarbeHinzufügenToolStripMenuItem";
			this.weitereFarbeHinzufügenToolStripMenuItem.XamlImageDefinition = global::BriveVik.Common.Resources.Hinzufuegen_16x;
			this.weitereFarbeHinzufügenToolStripMenuItem.Click += new System.EventHandler( this.toolStripButtonUserColorsAdd_Click );
			// 
			// markierteZeilenLöschenToolStripMenuItem
			// 
			resources.ApplyResources( this.markierteZeilenLöschenToolStripMenuItem, "markierteZeilenLöschenToolStripMenuItem" );
			this.markierteZeilenLöschenToolStripMenuItem.Name = "markierteZeilenLöschenToolStripMenuItem";
			this.markierteZeilenLöschenToolStripMenuItem.XamlImageDefinition = global::BriveVik.Common.Resources.Delete;
			this.markierteZeilenLöschenToolStripMenuItem.Click += new System.EventHandler( this.toolStripButtonUserColorsDeleteSelected_Click );
			// 
			// nachObenSchiebenToolStripMenuItem
			// 
			resources.ApplyResources( this.nachObenSchiebenToolStripMenuItem, "nachObenSchiebenToolStripMenuItem" );
			this.nachObenSchiebenToolStripMenuItem.Name = "nachObenSchiebenToolStripMenuItem";
			this.nachObenSchiebenToolStripMenuItem.XamlImageDefinition = global::BriveVik.Common.Resources.nach_oben_16;
			this.nachObenSchiebenToolStripMenuItem.Click += new System.EventHandler( this.toolStripButtonUserColorsMoveUp_Click );
			// 
			// nachUntenSchiebenToolStripMenuItem
			// 
			resources.ApplyResources( this.nachUntenSchiebenToolStripMenuItem, "nachUntenSchiebenToolStripMenuItem" );
			this.nachUntenSchiebenToolStripMenuItem.Name = "nachUntenSchiebenToolStripMenuItem";
			this.nachUntenSchiebenToolStripMenuItem.XamlImageDefinition = global::BriveVik.Common.Resources.nach_unten_16;
			this.nachUntenSchiebenToolStripMenuItem.Click += new System.EventHandler( this.toolStripButtonUserColorsMoveDown_Click );
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources( this.toolStripSeparator2, "toolStripSeparator2" );
			// 
			// diskreteFarbenGenerierenToolStripMenuItem
			// 
			this.diskreteFarbenGenerierenToolStripMenuItem.Image = global::BriveVik.Easymap.Aggregation.Properties.Resources.UserColorsGenerate;
			this.diskreteFarbenGenerierenToolStripMenuItem.Name = "diskreteFarbenGenerierenToolStripMenuItem";
			resources.ApplyResources( this.diskreteFarbenGenerierenToolStripMenuItem, "diskreteFarbenGenerierenToolStripMenuItem" );
			this.diskreteFarbenGenerierenToolStripMenuItem.Click += new System.EventHandler( this.toolStripButtonUserColorsGenerate_Click );
			// 
			// farbenLadenToolStripMenuItem
			// 
			resources.ApplyResources( this.farbenLadenToolStripMenuItem, "farbenLadenToolStripMenuItem" );
			this.farbenLadenToolStripMenuItem.Name = "farbenLadenToolStripMenuItem";
			this.farbenLadenToolStripMenuItem.XamlImageDefinition = global::BriveVik.Common.Resources.OpenFile;
			this.farbenLadenToolStripMenuItem.Click += new System.EventHandler( this.toolStripButtonUserColorsLoad_Click );
			// 
			// farbenSpeichernToolStripMenuItem
			// 
			resources.ApplyResources( this.farbenSpeichernToolStripMenuItem, "farbenSpeichernToolStripMenuItem" );
			this.farbenSpeichernToolStripMenuItem.Name = "farbenSpeichernToolStripMenuItem";
			this.farbenSpeichernToolStripMenuItem.XamlImageDefinition = global::BriveVik.Common.Resources.speichern;
			this.farbenSpeichernToolStripMenuItem.Click += new System.EventHandler( this.toolStripButtonUserColorsSave_Click );
			// 
			// horizontalRuleDaten
			// 
			resources.ApplyResources( this.horizontalRuleDaten, "horizontalRuleDaten" );
			this.horizontalRuleDaten.Name = "horizontalRuleDaten";
			// 
			// tabPageHierarchisch
			// 
			this.tabPageHierarchisch.BackColor = System.Drawing.SystemColors.Control;
			this.tabPageHierarchisch.Controls.Add( this.labelUebergeordneteEbene );
			this.tabPageHierarchisch.Controls.Add( this.cbUebergeordneteEbene );
			this.tabPageHierarchisch.Controls.Add( this.groupBox2 );
			resources.ApplyResources( this.tabPageHierarchisch, "tabPageHierarchisch" );
			this.tabPageHierarchisch.Name = "tabPageHierarchisch";
			// 
			// labelUebergeordneteEbene
			// 
			resources.ApplyResources( this.labelUebergeordneteEbene, "labelUebergeordneteEbene" );
			this.labelUebergeordneteEbene.Name = "labelUebergeordneteEbene";
			// 
			// cbUebergeordneteEbene
			// 
			resources.ApplyResources( this.cbUebergeordneteEbene, "cbUebergeordneteEbene" );
			this.cbUebergeordneteEbene.DropDownWidth = 1;
			this.cbUebergeordneteEbene.Name = "cbUebergeordneteEbene";
			this.cbUebergeordneteEbene.SelectedItemChanged += new System.EventHandler( this.cbUebergeordneteEbene_SelectedItemChanged );
			// 
			// groupBox2
			// 
			resources.ApplyResources( this.groupBox2, "groupBox2" );
			this.groupBox2.Controls.Add( this.panelFarbbeispiel1 );
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// panelFarbbeispiel1
			// 
			this.panelFarbbeispiel1.BackColor = System.Drawing.SystemColors.Window;
			this.panelFarbbeispiel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources( this.panelFarbbeispiel1, "panelFarbbeispiel1" );
			this.panelFarbbeispiel1.Name = "panelFarbbeispiel1";
			// 
			// openPalFileDialog1
			// 
			resources.ApplyResources( this.openPalFileDialog1, "openPalFileDialog1" );
			// 
			// savePalFileDialog1
			// 
			resources.ApplyResources( this.savePalFileDialog1, "savePalFileDialog1" );
			// 
			// labelRbHierarchisch
			// 
			resources.ApplyResources( this.labelRbHierarchisch, "labelRbHierarchisch" );
			this.labelRbHierarchisch.Name = "labelRbHierarchisch";
			// 
			// labelRbFrei
			// 
			resources.ApplyResources( this.labelRbFrei, "labelRbFrei" );
			this.labelRbFrei.Name = "labelRbFrei";
			// 
			// labelRbBenutzerdefiniert
			// 
			resources.ApplyResources( this.labelRbBenutzerdefiniert, "labelRbBenutzerdefiniert" );
			this.labelRbBenutzerdefiniert.Name = "labelRbBenutzerdefiniert";
			// 
			// locTxUebergeordneteGebieteDat
			// 
			resources.ApplyResources( this.locTxUebergeordneteGebieteDat, "locTxUebergeordneteGebieteDat" );
			// 
			// controlLabelConnectorBunt
			// 
			this.controlLabelConnectorBunt.Control = this.rbBunt;
			this.controlLabelConnectorBunt.Label = this.labelRbFrei;
			// 
			// controlLabelConnectorBenutzerdefiniert
			// 
			this.controlLabelConnectorBenutzerdefiniert.Control = this.rbFarbsatz;
			this.controlLabelConnectorBenutzerdefiniert.Label = this.labelRbBenutzerdefiniert;
			// 
			// controlLabelConnectorHierarchisch
			// 
			this.controlLabelConnectorHierarchisch.Control = this.rbHierarchisch;
			this.controlLabelConnectorHierarchisch.Label = this.labelRbHierarchisch;
			// 
			// localizedTextFilterPaletten
			// 
			resources.ApplyResources( this.localizedTextFilterPaletten, "localizedTextFilterPaletten" );
			// 
			// PageFarboptimierung
			// 
			resources.ApplyResources( this, "$this" );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.labelRbHierarchisch );
			this.Controls.Add( this.rbHierarchisch );
			this.Controls.Add( this.labelRbBenutzerdefiniert );
			this.Controls.Add( this.cardLayoutPanel1 );
			this.Controls.Add( this.rbFarbsatz );
			this.Controls.Add( this.labelRbFrei );
			this.Controls.Add( this.rbBunt );
			this.Name = "PageFarboptimierung";
			this.grpFarbbeispiel.ResumeLayout( false );
			this.groupBox1.ResumeLayout( false );
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.sliderSaettigung)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sliderHelligkeit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txSaettigung)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txHelligkeit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxSaettigungsverlauf)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxHelligkeitsverlauf)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
			this.cardLayoutPanel1.ResumeLayout( false );
			this.tabPageHLSEinstellung.ResumeLayout( false );
			this.tabPageBenutzerdefinierteFarben.ResumeLayout( false );
			this.panelFarbsatzOptionen.ResumeLayout( false );
			this.panelFarbsatzOptionen.PerformLayout();
			this.toolStripBenutzerdefFarben.ResumeLayout( false );
			this.toolStripBenutzerdefFarben.PerformLayout();
			this.tabPageHierarchisch.ResumeLayout( false );
			this.tabPageHierarchisch.PerformLayout();
			this.groupBox2.ResumeLayout( false );
			this.ResumeLayout( false );
			this.PerformLayout();
		}
		#endregion

		private System.Windows.Forms.RadioButton rbHierarchisch;
		private System.Windows.Forms.RadioButton rbBunt;
		private System.Windows.Forms.RadioButton rbFarbsatz;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TrackBar sliderSaettigung;
		private System.Windows.Forms.TrackBar sliderHelligkeit;
		private System.Windows.Forms.NumericUpDown txSaettigung;
		private System.Windows.Forms.NumericUpDown txHelligkeit;
		private System.Windows.Forms.PictureBox pictureBoxSaettigungsverlauf;
		private System.Windows.Forms.PictureBox pictureBoxHelligkeitsverlauf;
		private System.Windows.Forms.GroupBox grpFarbbeispiel;
		private PanelFarbbeispiel panel1;
		private BriveVik.Common.Controls.Connectors.ControlValueSynchronizer valueSynchronizer1;
		private BriveVik.Common.Controls.Connectors.ControlValueSynchronizer valueSynchronizer2;
		private System.Windows.Forms.DataGridView dataGridView1;
		private BriveVik.Common.Controls.Containers.CardLayoutPanel cardLayoutPanel1;
		private System.Windows.Forms.TabPage tabPageHLSEinstellung;
		private System.Windows.Forms.TabPage tabPageBenutzerdefinierteFarben;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.OpenFileDialog openPalFileDialog1;
		private System.Windows.Forms.SaveFileDialog savePalFileDialog1;
		protected BriveVik.Common.Controls.Textfields.FormattableLabel labelRbBenutzerdefiniert;
		protected BriveVik.Common.Controls.Textfields.FormattableLabel labelRbFrei;
		protected BriveVik.Common.Controls.Textfields.FormattableLabel labelRbHierarchisch;
		private BriveVik.Common.Controls.Localization.LocalizedText locTxUebergeordneteGebieteDat;
		private BriveVik.Common.Controls.DataGridView.ColorColumn ColFarbe;
		protected BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRuleDaten;
		private BriveVik.Common.Controls.Toolstrips.DefaultSizeToolStrip toolStripBenutzerdefFarben;
		private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripSplitButton toolStripDropDownButton1;
		private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem weitereFarbeHinzufügenToolStripMenuItem;
		private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem markierteZeilenLöschenToolStripMenuItem;
		private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem nachObenSchiebenToolStripMenuItem;
		private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem nachUntenSchiebenToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem diskreteFarbenGenerierenToolStripMenuItem;
		private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem farbenLadenToolStripMenuItem;
		private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem farbenSpeichernToolStripMenuItem;
		private BriveVik.Common.Controls.Textfields.HintPanel panelHinweis;
		protected BriveVik.Common.Controls.Connectors.ControlLabelConnector controlLabelConnectorBunt;
		protected BriveVik.Common.Controls.Connectors.ControlLabelConnector controlLabelConnectorBenutzerdefiniert;
		protected BriveVik.Common.Controls.Connectors.ControlLabelConnector controlLabelConnectorHierarchisch;
		private System.Windows.Forms.TabPage tabPageHierarchisch;
		private System.Windows.Forms.GroupBox groupBox2;
		private PanelFarbbeispiel panelFarbbeispiel1;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextFilterPaletten;
		private System.Windows.Forms.Panel panelFarbsatzOptionen;
		private System.Windows.Forms.RadioButton rbFarbsatzOptBalancePriority;
		private System.Windows.Forms.RadioButton rbFarbsatzOptLowIndexPriority;
		private System.Windows.Forms.Label labelUebergeordneteEbene;
		private BriveVik.Common.Controls.UIElements.TypeDescriptionComboBox cbUebergeordneteEbene;
	}
}
