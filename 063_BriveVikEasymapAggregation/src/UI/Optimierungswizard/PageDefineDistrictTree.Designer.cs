namespace BriveVik.Easymap.Aggregation.UI.Optimierungswizard
{
	partial class PageDefineDistrictTree
	{
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose( disposing);
		}

		#region Vom Komponenten-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageDefineDistrictTree));
			this.treeView1 = new DefineDistrictsTree();
			this.btnDistriktEinfuegen = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.btnDistriktLoeschen = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.labelUeberschrift = new System.Windows.Forms.Panel();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.comboEbene = new System.Windows.Forms.ToolStripComboBox();
			this.toolStripComboBoxArt = new System.Windows.Forms.ToolStripComboBox();
			this.toolStripComboBoxOperator = new System.Windows.Forms.ToolStripComboBox();
			this.tbZiel = new BriveVik.Common.Controls.Textfields.ToolStripEditCommit();
			this.rtfLabelOptimierungsziel = new BriveVik.Common.Controls.Textfields.RtfLabel();
			this.locTxOptimierungskriterium = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.toolStripAutomatisch = new System.Windows.Forms.ToolStrip();
			this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
			this.btnAusfuehren = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.btnAusfuehrenFuerMarkierte = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.locTxFuerMarkierungAusfuehren = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTxFmtFuerAAusfuehren = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.localizedTextFolgendeProbleme = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.localizedTextDennochUebernehmen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.localizedTextWarnung = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.localizedTextFmtHinweisSehrVieleNeueDistrikte = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.localizedTextZielwertKannNichtErreichtWerden = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.localizedTextAngeforderteAnzahlDistrikteKannNichtErreichtWerden = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.localizedTextSoll = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.localizedTextDistriktanzahl = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.localizedTextAnzahl = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.localizedTextDistrikte = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.localizedTextFuerAlleXAusfuehren = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.localizedTextXLoeschen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.localizedXHinzufuegen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.toolStripAutomatisch.SuspendLayout();
			this.SuspendLayout();
			// 
			// treeView1
			// 
			this.treeView1.AllowDrop = true;
			this.treeView1.ButtonAddDistrict = this.btnDistriktEinfuegen;
			this.treeView1.ButtonRemoveDistrict = this.btnDistriktLoeschen;
			this.treeView1.CtrlUeberschrift = this.labelUeberschrift;
			resources.ApplyResources(this.treeView1, "treeView1");
			this.treeView1.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
			this.treeView1.HideSelection = false;
			this.treeView1.HighlightedStructureIndex = -1;
			this.treeView1.ItemHeight = 20;
			this.treeView1.Name = "treeView1";
			this.treeView1.ShowRootLines = false;
			this.treeView1.StructureChanged += new System.EventHandler(this.treeView1_StructureChanged);
			this.treeView1.DataRequested += new System.EventHandler<DefineDistrictsTree.DataRequestedArgs>(this.treeView1_DataRequested);
			this.treeView1.LockRequested += new System.EventHandler<DefineDistrictsTree.LockRequestedArgs>(this.treeView1_LockRequested);
			this.treeView1.Assign += new System.EventHandler<DefineDistrictsTree.AllowAssignArgs>(this.treeView1_Assign);
			this.treeView1.SelectionChanged += new System.EventHandler(this.treeView1_SelectionChanged);
			// 
			// btnDistriktEinfuegen
			// 
			this.btnDistriktEinfuegen.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.btnDistriktEinfuegen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnDistriktEinfuegen.XamlImageDefinition = BriveVik.Easymap.Aggregation.Commands.Command_Resources.DistriktNew;
			resources.ApplyResources(this.btnDistriktEinfuegen, "btnDistriktEinfuegen");
			this.btnDistriktEinfuegen.Name = "btnDistriktEinfuegen";
			// 
			// btnDistriktLoeschen
			// 
			this.btnDistriktLoeschen.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.btnDistriktLoeschen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnDistriktLoeschen.XamlImageDefinition = BriveVik.Common.Resources.Delete;
			resources.ApplyResources(this.btnDistriktLoeschen, "btnDistriktLoeschen");
			this.btnDistriktLoeschen.Name = "btnDistriktLoeschen";
			// 
			// labelUeberschrift
			// 
			resources.ApplyResources(this.labelUeberschrift, "labelUeberschrift");
			this.labelUeberschrift.Name = "labelUeberschrift";
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// comboEbene
			// 
			this.comboEbene.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboEbene.Name = "comboEbene";
			resources.ApplyResources(this.comboEbene, "comboEbene");
			this.comboEbene.SelectedIndexChanged += new System.EventHandler(this.comboEbene_SelectedIndexChanged);
			// 
			// toolStripComboBoxArt
			// 
			this.toolStripComboBoxArt.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.toolStripComboBoxArt.Items.AddRange(new object[] {
            resources.GetString("toolStripComboBoxArt.Items"),
            resources.GetString("toolStripComboBoxArt.Items1")});
			this.toolStripComboBoxArt.Name = "toolStripComboBoxArt";
			resources.ApplyResources(this.toolStripComboBoxArt, "toolStripComboBoxArt");
			this.toolStripComboBoxArt.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxArt_SelectedIndexChanged);
			// 
			// toolStripComboBoxOperator
			// 
			resources.ApplyResources(this.toolStripComboBoxOperator, "toolStripComboBoxOperator");
			this.toolStripComboBoxOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.toolStripComboBoxOperator.DropDownWidth = 48;
			this.toolStripComboBoxOperator.Items.AddRange(new object[] {
            resources.GetString("toolStripComboBoxOperator.Items"),
            resources.GetString("toolStripComboBoxOperator.Items1"),
            resources.GetString("toolStripComboBoxOperator.Items2")});
			this.toolStripComboBoxOperator.Name = "toolStripComboBoxOperator";
			//
			// tbZiel
			//
			this.tbZiel.AcceptsReturn = true;
			this.tbZiel.FireCommitEventAtTextPropertyChange = false;
			this.tbZiel.FireCommitOnLeave = false;
			this.tbZiel.InputFormat = BriveVik.Common.Controls.Textfields.EditCommitFormat.Undefined;
			this.tbZiel.Name = "tbZiel";
			resources.ApplyResources(this.tbZiel, "tbZiel");
			this.tbZiel.CommitChange += new System.EventHandler(this.tbZiel_CommitChange);
			this.tbZiel.TextChanged += new System.EventHandler(this.tbZiel_TextChanged);
			//
			// rtfLabelOptimierungsziel
			//
			this.rtfLabelOptimierungsziel.BackColor = System.Drawing.SystemColors.Window;
			this.rtfLabelOptimierungsziel.ConvertSimpleHtmlTags = true;
			resources.ApplyResources(this.rtfLabelOptimierungsziel, "rtfLabelOptimierungsziel");
			this.rtfLabelOptimierungsziel.Name = "rtfLabelOptimierungsziel";
			//
			// locTxOptimierungskriterium
			//
			resources.ApplyResources(this.locTxOptimierungskriterium, "locTxOptimierungskriterium");

			// 
			// toolStripAutomatisch
			// 
			this.toolStripAutomatisch.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStripAutomatisch.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel2,
            this.comboEbene,
            this.toolStripComboBoxArt,
            this.toolStripComboBoxOperator,
            this.tbZiel,
            this.btnAusfuehren,
            this.btnAusfuehrenFuerMarkierte,
            this.btnDistriktLoeschen,
            this.btnDistriktEinfuegen});
			resources.ApplyResources(this.toolStripAutomatisch, "toolStripAutomatisch");
			this.toolStripAutomatisch.Name = "toolStripAutomatisch";
			this.toolStripAutomatisch.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			// 
			// toolStripLabel2
			// 
			this.toolStripLabel2.Margin = new System.Windows.Forms.Padding(0, 1, 3, 2);
			this.toolStripLabel2.Name = "toolStripLabel2";
			resources.ApplyResources(this.toolStripLabel2, "toolStripLabel2");
			// 
			// btnAusfuehren
			// 
			this.btnAusfuehren.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnAusfuehren.XamlImageDefinition = BriveVik.Common.Resources.Execute_16x;
			resources.ApplyResources(this.btnAusfuehren, "btnAusfuehren");
			this.btnAusfuehren.Name = "btnAusfuehren";
			this.btnAusfuehren.Click += new System.EventHandler(this.btnAusfuehren_Click);
			// 
			// btnAusfuehrenFuerMarkierte
			// 
			this.btnAusfuehrenFuerMarkierte.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnAusfuehrenFuerMarkierte.XamlImageDefinition = BriveVik.Common.Resources.ExecuteForSelection_16x;
			resources.ApplyResources(this.btnAusfuehrenFuerMarkierte, "btnAusfuehrenFuerMarkierte");
			this.btnAusfuehrenFuerMarkierte.Name = "btnAusfuehrenFuerMarkierte";
			this.btnAusfuehrenFuerMarkierte.Click += new System.EventHandler(this.btnAusfuehrenFuerMarkierte_Click);
			//
			// locTxFuerMarkierungAusfuehren
			//
			resources.ApplyResources(this.locTxFuerMarkierungAusfuehren, "locTxFuerMarkierungAusfuehren");
			//
			// locTxFmtFuerAAusfuehren
			//
			resources.ApplyResources(this.locTxFmtFuerAAusfuehren, "locTxFmtFuerAAusfuehren");
			//
			// localizedTextFolgendeProbleme
			//
			resources.ApplyResources(this.localizedTextFolgendeProbleme, "localizedTextFolgendeProbleme");
			//
			// localizedTextDennochUebernehmen
			//
			resources.ApplyResources(this.localizedTextDennochUebernehmen, "localizedTextDennochUebernehmen");
			//
			// localizedTextWarnung
			//
			resources.ApplyResources(this.localizedTextWarnung, "localizedTextWarnung");
			//
			// localizedTextFmtHinweisSehrVieleNeueDistrikte
			//
			resources.ApplyResources(this.localizedTextFmtHinweisSehrVieleNeueDistrikte, "localizedTextFmtHinweisSehrVieleNeueDistrikte");
			//
			// localizedTextZielwertKannNichtErreichtWerden
			//
			resources.ApplyResources(this.localizedTextZielwertKannNichtErreichtWerden, "localizedTextZielwertKannNichtErreichtWerden");
			//
			// localizedTextAngeforderteAnzahlDistrikteKannNichtErreichtWerden
			//
			resources.ApplyResources(this.localizedTextAngeforderteAnzahlDistrikteKannNichtErreichtWerden, "localizedTextAngeforderteAnzahlDistrikteKannNichtErreichtWerden");
			//
			// localizedTextSoll
			//
			resources.ApplyResources(this.localizedTextSoll, "localizedTextSoll");
			//
			// localizedTextDistriktanzahl
			//
			resources.ApplyResources(this.localizedTextDistriktanzahl, "localizedTextDistriktanzahl");
			//
			// localizedTextAnzahl
			//
			resources.ApplyResources(this.localizedTextAnzahl, "localizedTextAnzahl");
			//
			// localizedTextDistrikte
			//
			resources.ApplyResources(this.localizedTextDistrikte, "localizedTextDistrikte");
			//
			// localizedTextFuerAlleXAusfuehren
			//
			resources.ApplyResources(this.localizedTextFuerAlleXAusfuehren, "localizedTextFuerAlleXAusfuehren");
			//
			// localizedTextXLoeschen
			//
			resources.ApplyResources(this.localizedTextXLoeschen, "localizedTextXLoeschen");
			//
			// localizedXHinzufuegen
			//
			resources.ApplyResources(this.localizedXHinzufuegen, "localizedXHinzufuegen");
			//
			// PageDefineDistrictTree
			//
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.treeView1);
			this.Controls.Add(this.labelUeberschrift);
			this.Controls.Add(this.toolStripAutomatisch);
			this.Controls.Add(this.rtfLabelOptimierungsziel);
			this.LtHelpProviderEntry = "OptPageDefineDistrictTree";
			this.Name = "PageDefineDistrictTree";
			this.toolStripAutomatisch.ResumeLayout(false);
			this.toolStripAutomatisch.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		private DefineDistrictsTree treeView1;
		private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton btnDistriktLoeschen;
		private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton btnDistriktEinfuegen;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private BriveVik.Common.Controls.Textfields.ToolStripEditCommit tbZiel;
		private System.Windows.Forms.Panel labelUeberschrift;
		private System.Windows.Forms.ToolStripComboBox comboEbene;
		private BriveVik.Common.Controls.Textfields.RtfLabel rtfLabelOptimierungsziel;
		private System.Windows.Forms.ToolStripComboBox toolStripComboBoxOperator;
		private System.Windows.Forms.ToolStripComboBox toolStripComboBoxArt;
		private BriveVik.Common.Controls.Localization.LocalizedText locTxOptimierungskriterium;
		private System.Windows.Forms.ToolStrip toolStripAutomatisch;
		private System.Windows.Forms.ToolStripLabel toolStripLabel2;
		private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton btnAusfuehren;
		private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton btnAusfuehrenFuerMarkierte;
		private BriveVik.Common.Controls.Localization.LocalizedText locTxFuerMarkierungAusfuehren;
		private BriveVik.Common.Controls.Localization.LocalizedText locTxFmtFuerAAusfuehren;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextFolgendeProbleme;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextDennochUebernehmen;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextWarnung;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextFmtHinweisSehrVieleNeueDistrikte;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextZielwertKannNichtErreichtWerden;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextAngeforderteAnzahlDistrikteKannNichtErreichtWerden;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextSoll;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextDistriktanzahl;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextAnzahl;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextDistrikte;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextFuerAlleXAusfuehren;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextXLoeschen;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedXHinzufuegen;
	}
}
