namespace BriveVik.Easymap.App.Reporting.UI
{
    using C1.Win.C1FlexGrid;
    using BriveVik.Classify.WinForms.UI;
    using BriveVik.Common;
    using BriveVik.Common.Controls.Boxes;
    using BriveVik.Common.Controls.Containers;
    using BriveVik.Common.Controls.DataGridView;
    using BriveVik.Common.Controls.Localization;
    using BriveVik.Common.Controls.PropertyEditors;
    using BriveVik.Common.Controls.Textfields;
    using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
    using BriveVik.Common.Graphics;
    using BriveVik.Common.TypeConverter;
    using BriveVik.Common.UIElements;
    using BriveVik.Data.Common;
    using BriveVik.Data.Matching;
    using BriveVik.Drawing.Winforms;
    using System.ComponentModel;
    using System.Windows.Forms;

    partial class PageDataFilterIterationController
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageDataFilterIterationController));
            this.cardLayoutPanel1 = new BriveVik.Common.Controls.Containers.CardLayoutPanel();
            this.tpBenutzerdefiniert = new System.Windows.Forms.TabPage();
            this.dataGridView1 = new BriveVik.Data.Matching.DataGridViewEx();
            this.ColumnFilterDef = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnFiltercaption = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnEditExpression = new System.Windows.Forms.DataGridViewButtonColumn();
            this.dataGridViewContextMenu1 = new BriveVik.Common.Controls.DataGridView.DataGridViewContextMenu(this.components);
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonAdd = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
            this.toolStripButtonRemove = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
            this.tpAutofilter = new System.Windows.Forms.TabPage();
            this.editKlassenList1 = new BriveVik.Classify.EditKlassenList();
            this.panelOben = new System.Windows.Forms.Panel();
            this.settingsGrid1 = new BriveVik.Common.Controls.PropertyEditors.SettingsGrid();
            this.settingsGridCategoryItemFilterdef = new BriveVik.Common.Controls.PropertyEditors.SettingsGridCategoryItem();
            this.settingsGridComboboxItemTabelle = new BriveVik.Common.Controls.PropertyEditors.SettingsGridComboboxItem();
            this.settingsGridItemFiltertyp = new BriveVik.Common.Controls.PropertyEditors.SettingsGridComboboxItem();
            this.settingsGridCategoryItemAutoFilter = new BriveVik.Common.Controls.PropertyEditors.SettingsGridCategoryItem();
            this.settingsGridComboboxItemDatenspalte = new BriveVik.Common.Controls.PropertyEditors.SettingsGridComboboxItem();
            this.settingsGridComboboxItemGenMode = new BriveVik.Common.Controls.PropertyEditors.SettingsGridComboboxItem();
            this.settingsGridCountItemAnzahlKlassen = new BriveVik.Common.Controls.PropertyEditors.SettingsGridCountItem();
            this.panelWarnungKeinEffekt = new System.Windows.Forms.Panel();
            this.hinweisText = new BriveVik.Common.Controls.Textfields.RtfLabel();
            this.hinweisIcon = new BriveVik.Common.Controls.Boxes.SystemIconBox();
            this.localizedTextFehler = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextFehlerZuVieleMerkmale = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextFilterDefinieren = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextOptionAutoFilter = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextOptionUserFilter = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.dragDropRowsSupportBenutzerdefiniert = new BriveVik.Common.Controls.DataGridView.DragDropRowsSupport();
            this.settingsGridUnten = new BriveVik.Common.Controls.PropertyEditors.SettingsGrid();
            this.settingsGridItemIncludeUngefiltert = new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem();
            this.cardLayoutPanel1.SuspendLayout();
            this.tpBenutzerdefiniert.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.tpAutofilter.SuspendLayout();
            this.panelOben.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.settingsGrid1)).BeginInit();
            this.panelWarnungKeinEffekt.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.hinweisIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.settingsGridUnten)).BeginInit();
            this.SuspendLayout();
            // 
            // cardLayoutPanel1
            // 
            resources.ApplyResources(this.cardLayoutPanel1, "cardLayoutPanel1");
            this.cardLayoutPanel1.Controls.Add(this.tpBenutzerdefiniert);
            this.cardLayoutPanel1.Controls.Add(this.tpAutofilter);
            this.cardLayoutPanel1.Name = "cardLayoutPanel1";
            this.cardLayoutPanel1.SelectedIndex = 0;
            // 
            // tpBenutzerdefiniert
            // 
            resources.ApplyResources(this.tpBenutzerdefiniert, "tpBenutzerdefiniert");
            this.tpBenutzerdefiniert.BackColor = System.Drawing.SystemColors.Control;
            this.tpBenutzerdefiniert.Controls.Add(this.dataGridView1);
            this.tpBenutzerdefiniert.Controls.Add(this.toolStrip1);
            this.tpBenutzerdefiniert.Name = "tpBenutzerdefiniert";
            // 
            // dataGridView1
            // 
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnFilterDef,
            this.ColumnFiltercaption,
            this.ColumnEditExpression});
            this.dataGridView1.ContextMenuStrip = this.dataGridViewContextMenu1;
            resources.ApplyResources(this.dataGridView1, "dataGridView1");
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowTemplate.Height = 20;
            this.dataGridView1.ShowActiveRowHeaderPointer = false;
            this.dataGridView1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellContentClick);
            this.dataGridView1.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dataGridView1_RowsAdded);
            this.dataGridView1.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.dataGridView1_RowsRemoved);
            this.dataGridView1.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView1_CellEndEdit);
            // 
            // ColumnFilterDef
            // 
            resources.ApplyResources(this.ColumnFilterDef, "ColumnFilterDef");
            this.ColumnFilterDef.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnFilterDef.FillWeight = 65F;
            this.ColumnFilterDef.Name = "ColumnFilterDef";
            // 
            // ColumnFiltercaption
            // 
            resources.ApplyResources(this.ColumnFiltercaption, "ColumnFiltercaption");
            this.ColumnFiltercaption.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnFiltercaption.FillWeight = 30F;
            this.ColumnFiltercaption.Name = "ColumnFiltercaption";
            // 
            // ColumnEditExpression
            // 
            resources.ApplyResources(this.ColumnEditExpression, "ColumnEditExpression");
            this.ColumnEditExpression.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnEditExpression.FillWeight = 5F;
            this.ColumnEditExpression.Name = "ColumnEditExpression";
            this.ColumnEditExpression.Text = "...";
            // 
            // dataGridViewContextMenu1
            // 
            resources.ApplyResources(this.dataGridViewContextMenu1, "dataGridViewContextMenu1");
            this.dataGridViewContextMenu1.Name = "dataGridViewContextMenu1";
            this.dataGridViewContextMenu1.ShowCutPaste = false;
            // 
            // toolStrip1
            // 
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonAdd,
            this.toolStripButtonRemove});
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // toolStripButtonAdd
            // 
            this.toolStripButtonAdd.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonAdd, "toolStripButtonAdd");
            this.toolStripButtonAdd.Name = "toolStripButtonAdd";
            this.toolStripButtonAdd.XamlImageDefinition = BriveVik.Common.Resources.Hinzufuegen_16x;
            this.toolStripButtonAdd.Click += new System.EventHandler(this.toolStripButtonAdd_Click);
            // 
            // toolStripButtonRemove
            // 
            this.toolStripButtonRemove.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonRemove, "toolStripButtonRemove");
            this.toolStripButtonRemove.Name = "toolStripButtonRemove";
            this.toolStripButtonRemove.XamlImageDefinition = BriveVik.Common.Resources.Delete;
            this.toolStripButtonRemove.Click += new System.EventHandler(this.toolStripButtonRemove_Click);
            // 
            // tpAutofilter
            // 
            resources.ApplyResources(this.tpAutofilter, "tpAutofilter");
            this.tpAutofilter.BackColor = System.Drawing.SystemColors.Control;
            this.tpAutofilter.Controls.Add(this.editKlassenList1);
            this.tpAutofilter.Name = "tpAutofilter";
            // 
            // editKlassenList1
            // 
            resources.ApplyResources(this.editKlassenList1, "editKlassenList1");
            this.editKlassenList1.CustomTagType = null;
            this.editKlassenList1.EditedFeature = BriveVik.Classify.EditedFeature.Flaechenfarbe;
            this.editKlassenList1.Name = "editKlassenList1";
            this.editKlassenList1.ShowBelegung = BriveVik.Classify.WinForms.UI.ShowBelegungModes.Gueltig;
            this.editKlassenList1.ShowRestKlasse = false;
            this.editKlassenList1.RemoveSelectedWerteklassen += new System.EventHandler(this.editKlassenList1_RemoveSelectedWerteklassen);
            this.editKlassenList1.ManuallyEditedKlassenliste += new System.EventHandler(this.editKlassenList1_ManuallyEditedKlassenliste);
            // 
            // panelOben
            // 
            resources.ApplyResources(this.panelOben, "panelOben");
            this.panelOben.Controls.Add(this.settingsGrid1);
            this.panelOben.Name = "panelOben";
            // 
            // settingsGrid1
            // 
            resources.ApplyResources(this.settingsGrid1, "settingsGrid1");
            this.settingsGrid1.GridItems.AddRange(new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem[] {
            this.settingsGridCategoryItemFilterdef,
            this.settingsGridComboboxItemTabelle,
            this.settingsGridItemFiltertyp,
            this.settingsGridCategoryItemAutoFilter,
            this.settingsGridComboboxItemDatenspalte,
            this.settingsGridComboboxItemGenMode,
            this.settingsGridCountItemAnzahlKlassen});
            this.settingsGrid1.Name = "settingsGrid1";
            // 
            // settingsGridCategoryItemFilterdef
            // 
            resources.ApplyResources(this.settingsGridCategoryItemFilterdef, "settingsGridCategoryItemFilterdef");
            this.settingsGridCategoryItemFilterdef.ReadOnly = true;
            // 
            // settingsGridComboboxItemTabelle
            // 
            resources.ApplyResources(this.settingsGridComboboxItemTabelle, "settingsGridComboboxItemTabelle");
            this.settingsGridComboboxItemTabelle.PropertyValueChanged += new System.EventHandler(this.settingsGridComboboxItemTabelle_PropertyValueChanged);
            this.settingsGridComboboxItemTabelle.ValuesRequested += new BriveVik.Common.Controls.PropertyEditors.ValuesRequestedEventHandler(this.settingsGridComboboxItemTabelle_ValuesRequested);
            // 
            // settingsGridItemFiltertyp
            // 
            resources.ApplyResources(this.settingsGridItemFiltertyp, "settingsGridItemFiltertyp");
            this.settingsGridItemFiltertyp.PropertyValueChanged += new System.EventHandler(this.settingsGridItemFiltertyp_PropertyValueChanged);
            this.settingsGridItemFiltertyp.ValuesRequested += new BriveVik.Common.Controls.PropertyEditors.ValuesRequestedEventHandler(this.settingsGridItemFiltertyp_ValuesRequested);
            // 
            // settingsGridCategoryItemAutoFilter
            // 
            resources.ApplyResources(this.settingsGridCategoryItemAutoFilter, "settingsGridCategoryItemAutoFilter");
            this.settingsGridCategoryItemAutoFilter.ReadOnly = true;
            // 
            // settingsGridComboboxItemDatenspalte
            // 
            resources.ApplyResources(this.settingsGridComboboxItemDatenspalte, "settingsGridComboboxItemDatenspalte");
            this.settingsGridComboboxItemDatenspalte.PropertyValueChanged += new System.EventHandler(this.settingsGridComboboxItemDatenspalte_PropertyValueChanged);
            this.settingsGridComboboxItemDatenspalte.ValuesRequested += new BriveVik.Common.Controls.PropertyEditors.ValuesRequestedEventHandler(this.settingsGridComboboxItemDatenspalte_ValuesRequested);
            // 
            // settingsGridComboboxItemGenMode
            // 
            resources.ApplyResources(this.settingsGridComboboxItemGenMode, "settingsGridComboboxItemGenMode");
            this.settingsGridComboboxItemGenMode.PropertyValueChanged += new System.EventHandler(this.settingsGridComboboxItemGenMode_PropertyValueChanged);
            this.settingsGridComboboxItemGenMode.ValuesRequested += new BriveVik.Common.Controls.PropertyEditors.ValuesRequestedEventHandler(this.settingsGridComboboxItemGenMode_ValuesRequested);
            // 
            // settingsGridCountItemAnzahlKlassen
            // 
            this.settingsGridCountItemAnzahlKlassen.MaximumValue = 100;
            this.settingsGridCountItemAnzahlKlassen.MinimumValue = 1;
            resources.ApplyResources(this.settingsGridCountItemAnzahlKlassen, "settingsGridCountItemAnzahlKlassen");
            this.settingsGridCountItemAnzahlKlassen.PropertyValueChanged += new System.EventHandler(this.settingsGridCountItemAnzahlKlassen_PropertyValueChanged);
            // 
            // panelWarnungKeinEffekt
            // 
            resources.ApplyResources(this.panelWarnungKeinEffekt, "panelWarnungKeinEffekt");
            this.panelWarnungKeinEffekt.AutoSize = true;
            this.panelWarnungKeinEffekt.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.panelWarnungKeinEffekt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelWarnungKeinEffekt.Controls.Add(this.hinweisText);
            this.panelWarnungKeinEffekt.Controls.Add(this.hinweisIcon);
            this.panelWarnungKeinEffekt.Name = "panelWarnungKeinEffekt";
            // 
            // hinweisText
            // 
            this.hinweisText.AutoSize = true;
            this.hinweisText.ConvertSimpleHtmlTags = true;
            resources.ApplyResources(this.hinweisText, "hinweisText");
            this.hinweisText.Name = "hinweisText";
            // 
            // hinweisIcon
            // 
            this.hinweisIcon.IconType = System.Windows.Forms.MessageBoxIcon.Exclamation;
            resources.ApplyResources(this.hinweisIcon, "hinweisIcon");
            this.hinweisIcon.Name = "hinweisIcon";
            // 
            // localizedTextFehler
            // 
            resources.ApplyResources(this.localizedTextFehler, "localizedTextFehler");
            // 
            // localizedTextFehlerZuVieleMerkmale
            // 
            resources.ApplyResources(this.localizedTextFehlerZuVieleMerkmale, "localizedTextFehlerZuVieleMerkmale");
            // 
            // localizedTextFilterDefinieren
            // 
            resources.ApplyResources(this.localizedTextFilterDefinieren, "localizedTextFilterDefinieren");
            // 
            // localizedTextOptionAutoFilter
            // 
            resources.ApplyResources(this.localizedTextOptionAutoFilter, "localizedTextOptionAutoFilter");
            // 
            // localizedTextOptionUserFilter
            // 
            resources.ApplyResources(this.localizedTextOptionUserFilter, "localizedTextOptionUserFilter");
            // 
            // dragDropRowsSupportBenutzerdefiniert
            // 
            this.dragDropRowsSupportBenutzerdefiniert.DataGridView = this.dataGridView1;
            this.dragDropRowsSupportBenutzerdefiniert.RowInfoRequested += new BriveVik.Common.Controls.DataGridView.DataGridViewRowInfoRequestedHandler(this.dragDropRowsSupportBenutzerdefiniert_RowInfoRequested);
            this.dragDropRowsSupportBenutzerdefiniert.DataGridViewRowMove += new BriveVik.Common.Controls.DataGridView.DataGridViewRowMovedHandler(this.dragDropRowsSupportBenutzerdefiniert_DataGridViewRowMove);
            // 
            // settingsGridUnten
            // 
            resources.ApplyResources(this.settingsGridUnten, "settingsGridUnten");
            this.settingsGridUnten.GridItems.AddRange(new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem[] {
            this.settingsGridItemIncludeUngefiltert});
            this.settingsGridUnten.Name = "settingsGridUnten";
            // 
            // settingsGridItemIncludeUngefiltert
            // 
            resources.ApplyResources(this.settingsGridItemIncludeUngefiltert, "settingsGridItemIncludeUngefiltert");
            this.settingsGridItemIncludeUngefiltert.PropertyValueChanged += new System.EventHandler(this.settingsGridItemIncludeUngefiltert_PropertyValueChanged);
            // 
            // PageDataFilterIterationController
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cardLayoutPanel1);
            this.Controls.Add(this.panelOben);
            this.Controls.Add(this.settingsGridUnten);
            this.Controls.Add(this.panelWarnungKeinEffekt);
            this.Name = "PageDataFilterIterationController";
            this.cardLayoutPanel1.ResumeLayout(false);
            this.tpBenutzerdefiniert.ResumeLayout(false);
            this.tpBenutzerdefiniert.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.tpAutofilter.ResumeLayout(false);
            this.panelOben.ResumeLayout(false);
            this.panelOben.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.settingsGrid1)).EndInit();
            this.panelWarnungKeinEffekt.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.hinweisIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.settingsGridUnten)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private BriveVik.Classify.EditKlassenList editKlassenList1;
        private BriveVik.Common.Controls.Containers.CardLayoutPanel cardLayoutPanel1;
        private System.Windows.Forms.TabPage tpBenutzerdefiniert;
        private System.Windows.Forms.TabPage tpAutofilter;
        private System.Windows.Forms.Panel panelOben;
        private System.Windows.Forms.Panel panelWarnungKeinEffekt;
        private DataGridViewEx dataGridView1;
        private BriveVik.Common.Controls.DataGridView.DataGridViewContextMenu dataGridViewContextMenu1;
        private XamlToolStripButton toolStripButtonAdd;
        private XamlToolStripButton toolStripButtonRemove;
        private RtfLabel hinweisText;
        private SystemIconBox hinweisIcon;

        private ToolStrip toolStrip1;
        private DataGridViewTextBoxColumn ColumnFilterDef;
        private DataGridViewTextBoxColumn ColumnFiltercaption;
        private DataGridViewButtonColumn ColumnEditExpression;

        private LocalizedText localizedTextFehler;
        private LocalizedText localizedTextFehlerZuVieleMerkmale;
        private LocalizedText localizedTextFilterDefinieren;
        private SettingsGrid settingsGrid1;
        private SettingsGridCategoryItem settingsGridCategoryItemFilterdef;
        private SettingsGridComboboxItem settingsGridComboboxItemTabelle;
        private SettingsGridComboboxItem settingsGridItemFiltertyp;
        private SettingsGridCategoryItem settingsGridCategoryItemAutoFilter;
        private SettingsGridComboboxItem settingsGridComboboxItemDatenspalte;
        private SettingsGridComboboxItem settingsGridComboboxItemGenMode;
        private SettingsGridCountItem settingsGridCountItemAnzahlKlassen;
        private LocalizedText localizedTextOptionAutoFilter;
        private LocalizedText localizedTextOptionUserFilter;
        private DragDropRowsSupport dragDropRowsSupportBenutzerdefiniert;
        private SettingsGrid settingsGridUnten;
        private SettingsGridItem settingsGridItemIncludeUngefiltert;
    }
}
