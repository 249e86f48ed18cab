using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using BriveVik.Common.Controls.Boxes;
namespace BriveVik.Easymap.Controls.GridControl
{
	partial class PageSpaltenSettings
	{
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;


		#region Vom Komponenten-Designer generierter Code

		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageSpaltenSettings));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnColumnSettings = new System.Windows.Forms.Button();
            this.lstSpalten = new System.Windows.Forms.ListView();
            this.columnHeader2 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.btnFormat = new System.Windows.Forms.Button();
            this.btnRename = new System.Windows.Forms.Button();
            this.btnMoveDown = new BriveVik.Common.Controls.Buttons.XamlImageButton();
            this.btnMoveUp = new BriveVik.Common.Controls.Buttons.XamlImageButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cmbDarstellung = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.grpStatistik = new System.Windows.Forms.GroupBox();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblAnzahlDatenwerte = new System.Windows.Forms.Label();
            this.lblSumme = new System.Windows.Forms.Label();
            this.lblMittelwert = new System.Windows.Forms.Label();
            this.lblMinimum = new System.Windows.Forms.Label();
            this.lblMaximum = new System.Windows.Forms.Label();
            this.lblHaeufigster = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblAnzahlText = new System.Windows.Forms.Label();
            this.lblSummeText = new System.Windows.Forms.Label();
            this.lblMittelwertText = new System.Windows.Forms.Label();
            this.lblMinimumText = new System.Windows.Forms.Label();
            this.lblMaximumText = new System.Windows.Forms.Label();
            this.lblHaeufigsterText = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.grpStatistik.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.btnColumnSettings);
            this.groupBox1.Controls.Add(this.lstSpalten);
            this.groupBox1.Controls.Add(this.btnFormat);
            this.groupBox1.Controls.Add(this.btnRename);
            this.groupBox1.Controls.Add(this.btnMoveDown);
            this.groupBox1.Controls.Add(this.btnMoveUp);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // btnColumnSettings
            // 
            resources.ApplyResources(this.btnColumnSettings, "btnColumnSettings");
            this.btnColumnSettings.Name = "btnColumnSettings";
            this.btnColumnSettings.UseVisualStyleBackColor = true;
            this.btnColumnSettings.Click += new System.EventHandler(this.btnColumnSettings_Click);
            // 
            // lstSpalten
            // 
            resources.ApplyResources(this.lstSpalten, "lstSpalten");
            this.lstSpalten.CheckBoxes = true;
            this.lstSpalten.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2});
            this.lstSpalten.FullRowSelect = true;
            this.lstSpalten.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lstSpalten.HideSelection = false;
            this.lstSpalten.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("lstSpalten.Items")))});
            this.lstSpalten.LargeImageList = this.imageList1;
            this.lstSpalten.Name = "lstSpalten";
            this.lstSpalten.SmallImageList = this.imageList1;
            this.lstSpalten.UseCompatibleStateImageBehavior = false;
            this.lstSpalten.View = System.Windows.Forms.View.Details;
            this.lstSpalten.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lstSpalten_ItemChecked);
            this.lstSpalten.SelectedIndexChanged += new System.EventHandler(this.lstSpalten_SelectedIndexChanged);
            this.lstSpalten.SizeChanged += new System.EventHandler(this.listView1_SizeChanged);
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            resources.ApplyResources(this.imageList1, "imageList1");
            this.imageList1.TransparentColor = System.Drawing.Color.Magenta;
            // 
            // btnFormat
            // 
            resources.ApplyResources(this.btnFormat, "btnFormat");
            this.btnFormat.Name = "btnFormat";
            this.btnFormat.UseVisualStyleBackColor = true;
            this.btnFormat.Click += new System.EventHandler(this.btnFormat_Click);
            // 
            // btnRename
            // 
            resources.ApplyResources(this.btnRename, "btnRename");
            this.btnRename.Name = "btnRename";
            this.btnRename.UseVisualStyleBackColor = true;
            this.btnRename.Click += new System.EventHandler(this.btnRename_Click);
            // 
            // btnMoveDown
            // 
            resources.ApplyResources(this.btnMoveDown, "btnMoveDown");
            this.btnMoveDown.Name = "btnMoveDown";
            this.toolTip1.SetToolTip(this.btnMoveDown, resources.GetString("btnMoveDown.ToolTip"));
            this.btnMoveDown.UseVisualStyleBackColor = true;
            this.btnMoveDown.XamlImageDefinition = BriveVik.Common.Resources.nach_unten_16;
            this.btnMoveDown.Click += new System.EventHandler(this.btnMoveDown_Click);
            // 
            // btnMoveUp
            // 
            resources.ApplyResources(this.btnMoveUp, "btnMoveUp");
            this.btnMoveUp.Name = "btnMoveUp";
            this.toolTip1.SetToolTip(this.btnMoveUp, resources.GetString("btnMoveUp.ToolTip"));
            this.btnMoveUp.UseVisualStyleBackColor = true;
            this.btnMoveUp.XamlImageDefinition = BriveVik.Common.Resources.nach_oben_16;
            this.btnMoveUp.Click += new System.EventHandler(this.btnMoveUp_Click);
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.cmbDarstellung);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // cmbDarstellung
            // 
            this.cmbDarstellung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDarstellung.FormattingEnabled = true;
            resources.ApplyResources(this.cmbDarstellung, "cmbDarstellung");
            this.cmbDarstellung.Name = "cmbDarstellung";
            this.cmbDarstellung.SelectedIndexChanged += new System.EventHandler(this.cmbDarstellung_SelectedIndexChanged);
            // 
            // grpStatistik
            // 
            resources.ApplyResources(this.grpStatistik, "grpStatistik");
            this.grpStatistik.Controls.Add(this.flowLayoutPanel2);
            this.grpStatistik.Controls.Add(this.flowLayoutPanel1);
            this.grpStatistik.Name = "grpStatistik";
            this.grpStatistik.TabStop = false;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Controls.Add(this.lblAnzahlDatenwerte);
            this.flowLayoutPanel2.Controls.Add(this.lblSumme);
            this.flowLayoutPanel2.Controls.Add(this.lblMittelwert);
            this.flowLayoutPanel2.Controls.Add(this.lblMinimum);
            this.flowLayoutPanel2.Controls.Add(this.lblMaximum);
            this.flowLayoutPanel2.Controls.Add(this.lblHaeufigster);
            resources.ApplyResources(this.flowLayoutPanel2, "flowLayoutPanel2");
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            // 
            // lblAnzahlDatenwerte
            // 
            this.lblAnzahlDatenwerte.AutoEllipsis = true;
            resources.ApplyResources(this.lblAnzahlDatenwerte, "lblAnzahlDatenwerte");
            this.flowLayoutPanel2.SetFlowBreak(this.lblAnzahlDatenwerte, true);
            this.lblAnzahlDatenwerte.Name = "lblAnzahlDatenwerte";
            // 
            // lblSumme
            // 
            this.lblSumme.AutoEllipsis = true;
            resources.ApplyResources(this.lblSumme, "lblSumme");
            this.flowLayoutPanel2.SetFlowBreak(this.lblSumme, true);
            this.lblSumme.Name = "lblSumme";
            // 
            // lblMittelwert
            // 
            this.lblMittelwert.AutoEllipsis = true;
            resources.ApplyResources(this.lblMittelwert, "lblMittelwert");
            this.flowLayoutPanel2.SetFlowBreak(this.lblMittelwert, true);
            this.lblMittelwert.Name = "lblMittelwert";
            // 
            // lblMinimum
            // 
            this.lblMinimum.AutoEllipsis = true;
            resources.ApplyResources(this.lblMinimum, "lblMinimum");
            this.flowLayoutPanel2.SetFlowBreak(this.lblMinimum, true);
            this.lblMinimum.Name = "lblMinimum";
            // 
            // lblMaximum
            // 
            this.lblMaximum.AutoEllipsis = true;
            resources.ApplyResources(this.lblMaximum, "lblMaximum");
            this.flowLayoutPanel2.SetFlowBreak(this.lblMaximum, true);
            this.lblMaximum.Name = "lblMaximum";
            // 
            // lblHaeufigster
            // 
            this.lblHaeufigster.AutoEllipsis = true;
            this.flowLayoutPanel2.SetFlowBreak(this.lblHaeufigster, true);
            resources.ApplyResources(this.lblHaeufigster, "lblHaeufigster");
            this.lblHaeufigster.Name = "lblHaeufigster";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.lblAnzahlText);
            this.flowLayoutPanel1.Controls.Add(this.lblSummeText);
            this.flowLayoutPanel1.Controls.Add(this.lblMittelwertText);
            this.flowLayoutPanel1.Controls.Add(this.lblMinimumText);
            this.flowLayoutPanel1.Controls.Add(this.lblMaximumText);
            this.flowLayoutPanel1.Controls.Add(this.lblHaeufigsterText);
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // lblAnzahlText
            // 
            resources.ApplyResources(this.lblAnzahlText, "lblAnzahlText");
            this.lblAnzahlText.Name = "lblAnzahlText";
            // 
            // lblSummeText
            // 
            resources.ApplyResources(this.lblSummeText, "lblSummeText");
            this.lblSummeText.Name = "lblSummeText";
            // 
            // lblMittelwertText
            // 
            resources.ApplyResources(this.lblMittelwertText, "lblMittelwertText");
            this.lblMittelwertText.Name = "lblMittelwertText";
            // 
            // lblMinimumText
            // 
            resources.ApplyResources(this.lblMinimumText, "lblMinimumText");
            this.lblMinimumText.Name = "lblMinimumText";
            // 
            // lblMaximumText
            // 
            resources.ApplyResources(this.lblMaximumText, "lblMaximumText");
            this.lblMaximumText.Name = "lblMaximumText";
            // 
            // lblHaeufigsterText
            // 
            resources.ApplyResources(this.lblHaeufigsterText, "lblHaeufigsterText");
            this.lblHaeufigsterText.Name = "lblHaeufigsterText";
            // 
            // PageSpaltenSettings
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.grpStatistik);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Name = "PageSpaltenSettings";
            this.PageActivating += new System.EventHandler(this.PageSpaltenSettings_PageActivating);
            this.PageDeactivating += new System.EventHandler(this.PageSpaltenSettings_PageDeactivating);
            this.NextPressed += new System.ComponentModel.CancelEventHandler(this.PageSpaltenSettings_FinishPressed);
            this.BackPressed += new System.ComponentModel.CancelEventHandler(this.PageSpaltenSettings_FinishPressed);
            this.CancelPressed += new System.ComponentModel.CancelEventHandler(this.PageSpaltenSettings_FinishPressed);
            this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.PageSpaltenSettings_FinishPressed);
            this.ApplyPressed += new System.ComponentModel.CancelEventHandler(this.PageSpaltenSettings_FinishPressed);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.grpStatistik.ResumeLayout(false);
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion
		private GroupBox groupBox1;
		private GroupBox groupBox2;
        private BriveVik.Common.Controls.Buttons.XamlImageButton btnMoveUp;
        private BriveVik.Common.Controls.Buttons.XamlImageButton btnMoveDown;
		private ImageList imageList1;
		private Button btnFormat;
		private Button btnRename;
		private ToolTip toolTip1;
        private ListView lstSpalten;
        private ColumnHeader columnHeader2;
		private GroupBox grpStatistik;
		private Label lblMinimumText;
		private Label lblMittelwertText;
		private Label lblSummeText;
		private Label lblAnzahlText;
		private Label lblMaximumText;
		private Label lblMaximum;
		private Label lblMinimum;
		private Label lblMittelwert;
		private Label lblSumme;
		private Label lblAnzahlDatenwerte;
        private ComboBoxPlus cmbDarstellung;
        private Label lblHaeufigsterText;
        private Label lblHaeufigster;
        private FlowLayoutPanel flowLayoutPanel2;
        private FlowLayoutPanel flowLayoutPanel1;
        private Button btnColumnSettings;
	}
}
