namespace BriveVik.Maps.Analysis.PropertyPages
{
    partial class PageBostonGrid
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageBostonGrid));
            this.openFileDialogPal = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialogPal = new System.Windows.Forms.SaveFileDialog();
            this.labelHinweis = new System.Windows.Forms.Label();
            this.panelEinstellungen = new System.Windows.Forms.Panel();
            this.settingsGrid1 = new BriveVik.Common.Controls.PropertyEditors.SettingsGrid();
            this.settingsGridCategoryItemBostonGrid = new BriveVik.Common.Controls.PropertyEditors.SettingsGridCategoryItem();
            this.settingsGridComboboxItemFarbberechnung = new BriveVik.Common.Controls.PropertyEditors.SettingsGridComboboxItem();
            this.settingsGridComboboxItemXAchse = new BriveVik.Common.Controls.PropertyEditors.SettingsGridComboboxItem();
            this.settingsGridComboboxItemYAchse = new BriveVik.Common.Controls.PropertyEditors.SettingsGridComboboxItem();
            this.settingsGridCategoryItemAnalysebereich = new BriveVik.Common.Controls.PropertyEditors.SettingsGridCategoryItem();
            this.settingsGridItemFarbeRestklasse = new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem();
            this.toolStrip1 = new BriveVik.Common.Controls.Toolstrips.DialogControlsToolStrip();
            this.toolStripSplitButtonFarben = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripDropDownButton();
            this.standardfarbenWiederherstellenToolStripMenuItem = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
            this.farbverlaufToolStripMenuItem = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
            this.sättigungsverlaufToolStripMenuItem = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
            this.speichernToolStripMenuItem = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
            this.ladenToolStripMenuItem = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
            this.tableLayoutPanelCenter2DGrid = new System.Windows.Forms.TableLayoutPanel();
            this.edit2dGrid2 = new BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased.Edit2dGrid();
            this.panelPreview = new System.Windows.Forms.Panel();
            this.localizedTextWarnungWechsel = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextHinweis = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextFarbenZusammensetzen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextVordefinierteFarbmatrix = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextFarbe = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextSaettigung = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.panelEinstellungen.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.settingsGrid1)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.tableLayoutPanelCenter2DGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edit2dGrid2)).BeginInit();
            this.panelPreview.SuspendLayout();
            this.SuspendLayout();
            // 
            // openFileDialogPal
            // 
            this.openFileDialogPal.DefaultExt = "pal";
            resources.ApplyResources(this.openFileDialogPal, "openFileDialogPal");
            // 
            // saveFileDialogPal
            // 
            this.saveFileDialogPal.DefaultExt = "pal";
            resources.ApplyResources(this.saveFileDialogPal, "saveFileDialogPal");
            // 
            // labelHinweis
            // 
            this.labelHinweis.AutoEllipsis = true;
            resources.ApplyResources(this.labelHinweis, "labelHinweis");
            this.labelHinweis.Name = "labelHinweis";
            // 
            // panelEinstellungen
            // 
            resources.ApplyResources(this.panelEinstellungen, "panelEinstellungen");
            this.panelEinstellungen.Controls.Add(this.settingsGrid1);
            this.panelEinstellungen.Controls.Add(this.labelHinweis);
            this.panelEinstellungen.Controls.Add(this.toolStrip1);
            this.panelEinstellungen.Name = "panelEinstellungen";
            // 
            // settingsGrid1
            // 
            resources.ApplyResources(this.settingsGrid1, "settingsGrid1");
            this.settingsGrid1.GridItems.AddRange(new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem[] {
            this.settingsGridCategoryItemBostonGrid,
            this.settingsGridComboboxItemFarbberechnung,
            this.settingsGridComboboxItemXAchse,
            this.settingsGridComboboxItemYAchse,
            this.settingsGridCategoryItemAnalysebereich,
            this.settingsGridItemFarbeRestklasse});
            this.settingsGrid1.Name = "settingsGrid1";
            // 
            // settingsGridCategoryItemBostonGrid
            // 
            resources.ApplyResources(this.settingsGridCategoryItemBostonGrid, "settingsGridCategoryItemBostonGrid");
            this.settingsGridCategoryItemBostonGrid.ReadOnly = true;
            // 
            // settingsGridComboboxItemFarbberechnung
            // 
            resources.ApplyResources(this.settingsGridComboboxItemFarbberechnung, "settingsGridComboboxItemFarbberechnung");
            this.settingsGridComboboxItemFarbberechnung.ValuesRequested += new BriveVik.Common.Controls.PropertyEditors.ValuesRequestedEventHandler(this.settingsGridComboboxItemFarbberechnung_ValuesRequested);
            this.settingsGridComboboxItemFarbberechnung.PropertyValueChanged += new System.EventHandler(this.settingsGridComboboxItemFarbberechnung_PropertyValueChanged);
            // 
            // settingsGridComboboxItemXAchse
            // 
            resources.ApplyResources(this.settingsGridComboboxItemXAchse, "settingsGridComboboxItemXAchse");
            this.settingsGridComboboxItemXAchse.ValuesRequested += new BriveVik.Common.Controls.PropertyEditors.ValuesRequestedEventHandler(this.settingsGridComboboxItemXAchse_ValuesRequested);
            this.settingsGridComboboxItemXAchse.PropertyValueChanged += new System.EventHandler(this.settingsGridComboboxItemXAchse_PropertyValueChanged);
            // 
            // settingsGridComboboxItemYAchse
            // 
            resources.ApplyResources(this.settingsGridComboboxItemYAchse, "settingsGridComboboxItemYAchse");
            this.settingsGridComboboxItemYAchse.ValuesRequested += new BriveVik.Common.Controls.PropertyEditors.ValuesRequestedEventHandler(this.settingsGridComboboxItemXAchse_ValuesRequested);
            this.settingsGridComboboxItemYAchse.PropertyValueChanged += new System.EventHandler(this.settingsGridComboboxItemYAchse_PropertyValueChanged);
            // 
            // settingsGridCategoryItemAnalysebereich
            // 
            resources.ApplyResources(this.settingsGridCategoryItemAnalysebereich, "settingsGridCategoryItemAnalysebereich");
            this.settingsGridCategoryItemAnalysebereich.ReadOnly = true;
            // 
            // settingsGridItemFarbeRestklasse
            // 
            resources.ApplyResources(this.settingsGridItemFarbeRestklasse, "settingsGridItemFarbeRestklasse");
            this.settingsGridItemFarbeRestklasse.PropertyValueChanged += new System.EventHandler(this.settingsGridItemFarbeRestklasse_PropertyValueChanged);
            // 
            // toolStrip1
            // 
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSplitButtonFarben});
            this.toolStrip1.Name = "toolStrip1";
            // 
            // toolStripSplitButtonFarben
            // 
            this.toolStripSplitButtonFarben.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.standardfarbenWiederherstellenToolStripMenuItem,
            this.farbverlaufToolStripMenuItem,
            this.sättigungsverlaufToolStripMenuItem,
            this.speichernToolStripMenuItem,
            this.ladenToolStripMenuItem});
            resources.ApplyResources(this.toolStripSplitButtonFarben, "toolStripSplitButtonFarben");
            this.toolStripSplitButtonFarben.Name = "toolStripSplitButtonFarben";
            this.toolStripSplitButtonFarben.Padding = new System.Windows.Forms.Padding(1);
            this.toolStripSplitButtonFarben.XamlImageDefinition = global::BriveVik.Common.Resources.Analysefarben;
            // 
            // standardfarbenWiederherstellenToolStripMenuItem
            // 
            resources.ApplyResources(this.standardfarbenWiederherstellenToolStripMenuItem, "standardfarbenWiederherstellenToolStripMenuItem");
            this.standardfarbenWiederherstellenToolStripMenuItem.Name = "standardfarbenWiederherstellenToolStripMenuItem";
            this.standardfarbenWiederherstellenToolStripMenuItem.Click += new System.EventHandler(this.standardfarbenWiederherstellenToolStripMenuItem_Click);
            // 
            // farbverlaufToolStripMenuItem
            // 
            resources.ApplyResources(this.farbverlaufToolStripMenuItem, "farbverlaufToolStripMenuItem");
            this.farbverlaufToolStripMenuItem.Name = "farbverlaufToolStripMenuItem";
            this.farbverlaufToolStripMenuItem.XamlImageDefinition = global::BriveVik.Common.Resources.Analysefarben;
            this.farbverlaufToolStripMenuItem.Click += new System.EventHandler(this.farbverlaufToolStripMenuItem_Click);
            // 
            // sättigungsverlaufToolStripMenuItem
            // 
            resources.ApplyResources(this.sättigungsverlaufToolStripMenuItem, "sättigungsverlaufToolStripMenuItem");
            this.sättigungsverlaufToolStripMenuItem.Name = "sättigungsverlaufToolStripMenuItem";
            this.sättigungsverlaufToolStripMenuItem.Click += new System.EventHandler(this.sättigungsverlaufToolStripMenuItem_Click);
            // 
            // speichernToolStripMenuItem
            // 
            resources.ApplyResources(this.speichernToolStripMenuItem, "speichernToolStripMenuItem");
            this.speichernToolStripMenuItem.Name = "speichernToolStripMenuItem";
            this.speichernToolStripMenuItem.XamlImageDefinition = global::BriveVik.Common.Resources.speichern;
            this.speichernToolStripMenuItem.Click += new System.EventHandler(this.speichernToolStripMenuItem_Click);
            // 
            // ladenToolStripMenuItem
            // 
            resources.ApplyResources(this.ladenToolStripMenuItem, "ladenToolStripMenuItem");
            this.ladenToolStripMenuItem.Name = "ladenToolStripMenuItem";
            this.ladenToolStripMenuItem.XamlImageDefinition = global::BriveVik.Common.Resources.OpenFile;
            this.ladenToolStripMenuItem.Click += new System.EventHandler(this.ladenToolStripMenuItem_Click);
            // 
            // tableLayoutPanelCenter2DGrid
            // 
            resources.ApplyResources(this.tableLayoutPanelCenter2DGrid, "tableLayoutPanelCenter2DGrid");
            this.tableLayoutPanelCenter2DGrid.Controls.Add(this.edit2dGrid2, 1, 0);
            this.tableLayoutPanelCenter2DGrid.Name = "tableLayoutPanelCenter2DGrid";
            // 
            // edit2dGrid2
            // 
            this.edit2dGrid2.ActiveComponent = null;
            this.edit2dGrid2.AllowedPanGestures = BriveVik.Common.Controls.Touch.PanGestures.None;
            resources.ApplyResources(this.edit2dGrid2, "edit2dGrid2");
            this.edit2dGrid2.BackColor = System.Drawing.SystemColors.Control;
            this.edit2dGrid2.CapturedComponent = null;
            this.edit2dGrid2.CurrentDragDropTarget = null;
            this.edit2dGrid2.Deleted = false;
            this.edit2dGrid2.DrawCached = true;
            this.edit2dGrid2.DrawDelayed = true;
            this.edit2dGrid2.DrawHighlight = true;
            this.edit2dGrid2.DrawIncremental = true;
            this.edit2dGrid2.DrawSelection = true;
            this.edit2dGrid2.EnablePaint = true;
            this.edit2dGrid2.MouseHoverDelay = 100;
            this.edit2dGrid2.Name = "edit2dGrid2";
            this.edit2dGrid2.ReadOnly = false;
            this.edit2dGrid2.Selectable = true;
            this.edit2dGrid2.ShowProperties = true;
            this.edit2dGrid2.ShowWorkspace = false;
            this.edit2dGrid2.UseScaledFields = false;
            // 
            // panelPreview
            // 
            resources.ApplyResources(this.panelPreview, "panelPreview");
            this.panelPreview.Controls.Add(this.tableLayoutPanelCenter2DGrid);
            this.panelPreview.Name = "panelPreview";
            // 
            // localizedTextWarnungWechsel
            // 
            resources.ApplyResources(this.localizedTextWarnungWechsel, "localizedTextWarnungWechsel");
            // 
            // localizedTextHinweis
            // 
            resources.ApplyResources(this.localizedTextHinweis, "localizedTextHinweis");
            // 
            // localizedTextFarbenZusammensetzen
            // 
            resources.ApplyResources(this.localizedTextFarbenZusammensetzen, "localizedTextFarbenZusammensetzen");
            // 
            // localizedTextVordefinierteFarbmatrix
            // 
            resources.ApplyResources(this.localizedTextVordefinierteFarbmatrix, "localizedTextVordefinierteFarbmatrix");
            // 
            // localizedTextFarbe
            // 
            resources.ApplyResources(this.localizedTextFarbe, "localizedTextFarbe");
            // 
            // localizedTextSaettigung
            // 
            resources.ApplyResources(this.localizedTextSaettigung, "localizedTextSaettigung");
            // 
            // PageBostonGrid
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelPreview);
            this.Controls.Add(this.panelEinstellungen);
            this.Name = "PageBostonGrid";
            this.panelEinstellungen.ResumeLayout(false);
            this.panelEinstellungen.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.settingsGrid1)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.tableLayoutPanelCenter2DGrid.ResumeLayout(false);
            this.tableLayoutPanelCenter2DGrid.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edit2dGrid2)).EndInit();
            this.panelPreview.ResumeLayout(false);
            this.panelPreview.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.OpenFileDialog openFileDialogPal;
        private System.Windows.Forms.SaveFileDialog saveFileDialogPal;
        private System.Windows.Forms.Label labelHinweis;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextWarnungWechsel;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextHinweis;
        private System.Windows.Forms.Panel panelEinstellungen;
        private BriveVik.Common.Controls.PropertyEditors.SettingsGrid settingsGrid1;
        private BriveVik.Common.Controls.PropertyEditors.SettingsGridCategoryItem settingsGridCategoryItemBostonGrid;
        private BriveVik.Common.Controls.PropertyEditors.SettingsGridComboboxItem settingsGridComboboxItemFarbberechnung;
        private BriveVik.Common.Controls.PropertyEditors.SettingsGridComboboxItem settingsGridComboboxItemXAchse;
        private BriveVik.Common.Controls.PropertyEditors.SettingsGridComboboxItem settingsGridComboboxItemYAchse;
        private BriveVik.Common.Controls.Toolstrips.DialogControlsToolStrip toolStrip1;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripDropDownButton toolStripSplitButtonFarben;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem farbverlaufToolStripMenuItem;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem speichernToolStripMenuItem;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem ladenToolStripMenuItem;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem standardfarbenWiederherstellenToolStripMenuItem;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem sättigungsverlaufToolStripMenuItem;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextFarbenZusammensetzen;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextVordefinierteFarbmatrix;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextFarbe;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextSaettigung;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelCenter2DGrid;
        private LegendComponents.Special.Mapbased.Edit2dGrid edit2dGrid2;
        private System.Windows.Forms.Panel panelPreview;
        private BriveVik.Common.Controls.PropertyEditors.SettingsGridCategoryItem settingsGridCategoryItemAnalysebereich;
        private BriveVik.Common.Controls.PropertyEditors.SettingsGridItem settingsGridItemFarbeRestklasse;
    }
}
