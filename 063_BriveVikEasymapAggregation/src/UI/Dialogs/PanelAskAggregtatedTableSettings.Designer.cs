namespace BriveVik.Easymap.Aggregation.UI.Dialogs
{
	partial class PanelAskAggregtatedTableSettings
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			if(disposing)
			{
				PropertyChanged = null;
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PanelAskAggregtatedTableSettings));
			this.panelTabelle = new System.Windows.Forms.Panel();
			this.labelTabelle = new System.Windows.Forms.Label();
			this.cbTables = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
			this.panelSchluesselspalte = new System.Windows.Forms.Panel();
			this.cbColumns = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
			this.labelKeycolumn = new System.Windows.Forms.Label();
			this.panelAggregat = new System.Windows.Forms.Panel();
			this.cbAggregate = new BriveVik.Common.Controls.Boxes.ImageComboBox();
			this.lblAggregat = new System.Windows.Forms.Label();
			this.panelMatchStatistik = new System.Windows.Forms.Panel();
			this.matchStatistik1 = new BriveVik.Maps.Analysis.Common.UI.MiniMatchStatistik();
			this.checkBoxNurNumerische = new System.Windows.Forms.CheckBox();
			this.panelTabelle.SuspendLayout();
			this.panelSchluesselspalte.SuspendLayout();
			this.panelAggregat.SuspendLayout();
			this.panelMatchStatistik.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelTabelle
			// 
			this.panelTabelle.Controls.Add(this.labelTabelle);
			this.panelTabelle.Controls.Add(this.cbTables);
			resources.ApplyResources(this.panelTabelle, "panelTabelle");
			this.panelTabelle.Name = "panelTabelle";
			// 
			// labelTabelle
			// 
			resources.ApplyResources(this.labelTabelle, "labelTabelle");
			this.labelTabelle.Name = "labelTabelle";
			// 
			// cbTables
			// 
			resources.ApplyResources(this.cbTables, "cbTables");
			this.cbTables.Name = "cbTables";
			this.cbTables.SelectedItemChanged += new System.EventHandler(this.cbTables_SelectedIndexChanged);
			// 
			// panelSchluesselspalte
			// 
			this.panelSchluesselspalte.Controls.Add(this.cbColumns);
			this.panelSchluesselspalte.Controls.Add(this.labelKeycolumn);
			resources.ApplyResources(this.panelSchluesselspalte, "panelSchluesselspalte");
			this.panelSchluesselspalte.Name = "panelSchluesselspalte";
			// 
			// cbColumns
			// 
			resources.ApplyResources(this.cbColumns, "cbColumns");
			this.cbColumns.Name = "cbColumns";
			this.cbColumns.SelectedItemChanged += new System.EventHandler(this.cbColumns_SelectedIndexChanged);
			// 
			// labelKeycolumn
			// 
			resources.ApplyResources(this.labelKeycolumn, "labelKeycolumn");
			this.labelKeycolumn.Name = "labelKeycolumn";
			// 
			// panelAggregat
			// 
			this.panelAggregat.Controls.Add(this.cbAggregate);
			this.panelAggregat.Controls.Add(this.lblAggregat);
			resources.ApplyResources(this.panelAggregat, "panelAggregat");
			this.panelAggregat.Name = "panelAggregat";
			// 
			// cbAggregate
			// 
			resources.ApplyResources(this.cbAggregate, "cbAggregate");
			this.cbAggregate.AutoAdjustDropDownWidth = true;
			this.cbAggregate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbAggregate.FormattingEnabled = true;
			this.cbAggregate.Name = "cbAggregate";
			this.cbAggregate.ShowImageTextSeparator = true;
			this.cbAggregate.TextRequested += new BriveVik.Common.Controls.Boxes.ImageComboBox.RequestTextDelegate(this.cbAggregate_TextRequested);
			this.cbAggregate.ImageRequested += new BriveVik.Common.Controls.Boxes.ImageComboBox.RequestImageDelegate(this.cbAggregate_ImageRequested);
			this.cbAggregate.SelectedIndexChanged += new System.EventHandler(this.cbAggregate_SelectedIndexChanged);
			// 
			// lblAggregat
			// 
			resources.ApplyResources(this.lblAggregat, "lblAggregat");
			this.lblAggregat.Name = "lblAggregat";
			// 
			// panelMatchStatistik
			// 
			this.panelMatchStatistik.Controls.Add(this.checkBoxNurNumerische);
			this.panelMatchStatistik.Controls.Add(this.matchStatistik1);
			resources.ApplyResources(this.panelMatchStatistik, "panelMatchStatistik");
			this.panelMatchStatistik.Name = "panelMatchStatistik";
			// 
			// matchStatistik1
			// 
			resources.ApplyResources(this.matchStatistik1, "matchStatistik1");
			this.matchStatistik1.AutoSizeAmpel = false;
			this.matchStatistik1.IgnoreDBNullAreaKey = true;
			this.matchStatistik1.Name = "matchStatistik1";
			this.matchStatistik1.QuickTest = false;
			this.matchStatistik1.TargetKeyColumnName = null;
			this.matchStatistik1.ThreadedCalculation = false;
			this.matchStatistik1.VisibleAreasOnly = false;
			this.matchStatistik1.VisualMode = true;
			// 
			// checkBoxNurNumerische
			// 
			resources.ApplyResources(this.checkBoxNurNumerische, "checkBoxNurNumerische");
			this.checkBoxNurNumerische.Name = "checkBoxNurNumerische";
			this.checkBoxNurNumerische.UseVisualStyleBackColor = true;
			// 
			// PanelAskAggregtatedTableSettings
			// 
			this.Controls.Add(this.panelMatchStatistik);
			this.Controls.Add(this.panelAggregat);
			this.Controls.Add(this.panelSchluesselspalte);
			this.Controls.Add(this.panelTabelle);
			this.Name = "PanelAskAggregtatedTableSettings";
			resources.ApplyResources(this, "$this");
			this.EnabledChanged += new System.EventHandler(this.PanelAskAggregtatedTableSettings_EnabledChanged);
			this.panelTabelle.ResumeLayout(false);
			this.panelTabelle.PerformLayout();
			this.panelSchluesselspalte.ResumeLayout(false);
			this.panelSchluesselspalte.PerformLayout();
			this.panelAggregat.ResumeLayout(false);
			this.panelAggregat.PerformLayout();
			this.panelMatchStatistik.ResumeLayout(false);
			this.panelMatchStatistik.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		protected System.Windows.Forms.Panel panelTabelle;
		protected System.Windows.Forms.Label labelTabelle;
		protected BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat cbTables;
		protected System.Windows.Forms.Panel panelSchluesselspalte;
		protected BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat cbColumns;
		protected System.Windows.Forms.Label labelKeycolumn;
		protected System.Windows.Forms.Panel panelAggregat;
		protected BriveVik.Common.Controls.Boxes.ImageComboBox cbAggregate;
		protected System.Windows.Forms.Label lblAggregat;
		protected System.Windows.Forms.Panel panelMatchStatistik;
		protected BriveVik.Maps.Analysis.Common.UI.MiniMatchStatistik matchStatistik1;
		private System.Windows.Forms.CheckBox checkBoxNurNumerische;
	}
}
