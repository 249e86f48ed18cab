namespace BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.ZuordnungslisteErfassen
{
    partial class PageZuordnungslisteErfassen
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageZuordnungslisteErfassen));
            this.dataGridViewEingabe = new BriveVik.Data.Matching.DataGridViewEx();
            this.horizontalRuleQuelle = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.horizontalRuleOptionen = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.panelOptionen = new System.Windows.Forms.Panel();
            this.flowLayoutPanelOptionen = new System.Windows.Forms.FlowLayoutPanel();
            this.panelSpalten = new System.Windows.Forms.Panel();
            this.comboNachSpalte = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
            this.labelNach = new System.Windows.Forms.Label();
            this.labelVon = new System.Windows.Forms.Label();
            this.comboVonSpalte = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
            this.panelListentrennzeichen = new System.Windows.Forms.Panel();
            this.checkBoxAuchZuordnungSplitten = new System.Windows.Forms.CheckBox();
            this.labelListentrenner = new System.Windows.Forms.Label();
            this.comboBoxListDelimiter = new Internal.ZuordnungslisteErfassen.DelimiterChooser();
            this.panelIntervalltrennzeichen = new System.Windows.Forms.Panel();
            this.labelIntervalDelimiter = new System.Windows.Forms.Label();
            this.comboBoxIntervallDelimiter = new Internal.ZuordnungslisteErfassen.DelimiterChooser();
            this.panelWeitereOptionen = new System.Windows.Forms.Panel();
            this.checkBoxLike = new System.Windows.Forms.CheckBox();
            this.checkBoxAllowPrefixes = new System.Windows.Forms.CheckBox();
            this.horizontalRuleAusgabe = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.dataGridViewAusgabe = new BriveVik.Data.Matching.DataGridViewEx();
            this.stackPanelPage = new BriveVik.Common.Controls.Containers.StackPanel();
            this.matchStatistikZuordnung = new BriveVik.Maps.Analysis.Common.UI.MiniMatchStatistik();
            this.localizedTextHinweisKeinMatch = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewEingabe)).BeginInit();
            this.panelOptionen.SuspendLayout();
            this.flowLayoutPanelOptionen.SuspendLayout();
            this.panelSpalten.SuspendLayout();
            this.panelListentrennzeichen.SuspendLayout();
            this.panelIntervalltrennzeichen.SuspendLayout();
            this.panelWeitereOptionen.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAusgabe)).BeginInit();
            this.stackPanelPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridViewEingabe
            // 
            this.dataGridViewEingabe.AllowUserToAddRows = false;
            this.dataGridViewEingabe.AllowUserToDeleteRows = false;
            this.dataGridViewEingabe.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridViewEingabe.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCells;
            resources.ApplyResources(this.dataGridViewEingabe, "dataGridViewEingabe");
            this.dataGridViewEingabe.MultiSelect = false;
            this.dataGridViewEingabe.Name = "dataGridViewEingabe";
            this.dataGridViewEingabe.ReadOnly = true;
            this.dataGridViewEingabe.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewEingabe.ShowActiveRowHeaderPointer = false;
            this.dataGridViewEingabe.ShowEditingIcon = false;
            this.dataGridViewEingabe.SelectionChanged += new System.EventHandler(this.dataGridViewEingabe_SelectionChanged);
            // 
            // horizontalRuleQuelle
            // 
            resources.ApplyResources(this.horizontalRuleQuelle, "horizontalRuleQuelle");
            this.horizontalRuleQuelle.Name = "horizontalRuleQuelle";
            // 
            // horizontalRuleOptionen
            // 
            resources.ApplyResources(this.horizontalRuleOptionen, "horizontalRuleOptionen");
            this.horizontalRuleOptionen.Name = "horizontalRuleOptionen";
            // 
            // panelOptionen
            // 
            resources.ApplyResources(this.panelOptionen, "panelOptionen");
            this.panelOptionen.Controls.Add(this.flowLayoutPanelOptionen);
            this.panelOptionen.Name = "panelOptionen";
            // 
            // flowLayoutPanelOptionen
            // 
            resources.ApplyResources(this.flowLayoutPanelOptionen, "flowLayoutPanelOptionen");
            this.flowLayoutPanelOptionen.Controls.Add(this.panelSpalten);
            this.flowLayoutPanelOptionen.Controls.Add(this.panelListentrennzeichen);
            this.flowLayoutPanelOptionen.Controls.Add(this.panelIntervalltrennzeichen);
            this.flowLayoutPanelOptionen.Controls.Add(this.panelWeitereOptionen);
            this.flowLayoutPanelOptionen.Name = "flowLayoutPanelOptionen";
            // 
            // panelSpalten
            // 
            this.panelSpalten.Controls.Add(this.comboNachSpalte);
            this.panelSpalten.Controls.Add(this.labelNach);
            this.panelSpalten.Controls.Add(this.labelVon);
            this.panelSpalten.Controls.Add(this.comboVonSpalte);
            this.flowLayoutPanelOptionen.SetFlowBreak(this.panelSpalten, true);
            resources.ApplyResources(this.panelSpalten, "panelSpalten");
            this.panelSpalten.Name = "panelSpalten";
            // 
            // comboNachSpalte
            // 
            resources.ApplyResources(this.comboNachSpalte, "comboNachSpalte");
            this.comboNachSpalte.Name = "comboNachSpalte";
            this.comboNachSpalte.SelectedItemChanged += new System.EventHandler(this.comboNachSpalte_SelectedItemChanged);
            // 
            // labelNach
            // 
            resources.ApplyResources(this.labelNach, "labelNach");
            this.labelNach.Name = "labelNach";
            // 
            // labelVon
            // 
            resources.ApplyResources(this.labelVon, "labelVon");
            this.labelVon.Name = "labelVon";
            // 
            // comboVonSpalte
            // 
            resources.ApplyResources(this.comboVonSpalte, "comboVonSpalte");
            this.comboVonSpalte.Name = "comboVonSpalte";
            this.comboVonSpalte.SelectedItemChanged += new System.EventHandler(this.comboVonSpalte_SelectedItemChanged);
            // 
            // panelListentrennzeichen
            // 
            resources.ApplyResources(this.panelListentrennzeichen, "panelListentrennzeichen");
            this.panelListentrennzeichen.Controls.Add(this.checkBoxAuchZuordnungSplitten);
            this.panelListentrennzeichen.Controls.Add(this.labelListentrenner);
            this.panelListentrennzeichen.Controls.Add(this.comboBoxListDelimiter);
            this.flowLayoutPanelOptionen.SetFlowBreak(this.panelListentrennzeichen, true);
            this.panelListentrennzeichen.Name = "panelListentrennzeichen";
            // 
            // checkBoxAuchZuordnungSplitten
            // 
            resources.ApplyResources(this.checkBoxAuchZuordnungSplitten, "checkBoxAuchZuordnungSplitten");
            this.checkBoxAuchZuordnungSplitten.Checked = true;
            this.checkBoxAuchZuordnungSplitten.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAuchZuordnungSplitten.Name = "checkBoxAuchZuordnungSplitten";
            this.checkBoxAuchZuordnungSplitten.UseVisualStyleBackColor = true;
            this.checkBoxAuchZuordnungSplitten.CheckStateChanged += new System.EventHandler(this.checkBoxAuchZuordnungSplitten_CheckStateChanged);
            // 
            // labelListentrenner
            // 
            resources.ApplyResources(this.labelListentrenner, "labelListentrenner");
            this.labelListentrenner.Name = "labelListentrenner";
            // 
            // comboBoxListDelimiter
            // 
            resources.ApplyResources(this.comboBoxListDelimiter, "comboBoxListDelimiter");
            this.comboBoxListDelimiter.AvailableDelimiters = ";|,|+|\\t|\\n| ";
            this.comboBoxListDelimiter.Name = "comboBoxListDelimiter";
            this.comboBoxListDelimiter.ChoosenDelimitersChanged += new System.EventHandler(this.comboBoxListDelimiter_SelectedIndexChanged);
            // 
            // panelIntervalltrennzeichen
            // 
            resources.ApplyResources(this.panelIntervalltrennzeichen, "panelIntervalltrennzeichen");
            this.panelIntervalltrennzeichen.Controls.Add(this.labelIntervalDelimiter);
            this.panelIntervalltrennzeichen.Controls.Add(this.comboBoxIntervallDelimiter);
            this.flowLayoutPanelOptionen.SetFlowBreak(this.panelIntervalltrennzeichen, true);
            this.panelIntervalltrennzeichen.Name = "panelIntervalltrennzeichen";
            // 
            // labelIntervalDelimiter
            // 
            resources.ApplyResources(this.labelIntervalDelimiter, "labelIntervalDelimiter");
            this.labelIntervalDelimiter.Name = "labelIntervalDelimiter";
            // 
            // comboBoxIntervallDelimiter
            // 
            resources.ApplyResources(this.comboBoxIntervallDelimiter, "comboBoxIntervallDelimiter");
            this.comboBoxIntervallDelimiter.AvailableDelimiters = "-|...";
            this.comboBoxIntervallDelimiter.Name = "comboBoxIntervallDelimiter";
            this.comboBoxIntervallDelimiter.ChoosenDelimitersChanged += new System.EventHandler(this.comboBoxIntervallDelimiter_SelectedIndexChanged);
            // 
            // panelWeitereOptionen
            // 
            resources.ApplyResources(this.panelWeitereOptionen, "panelWeitereOptionen");
            this.panelWeitereOptionen.Controls.Add(this.checkBoxLike);
            this.panelWeitereOptionen.Controls.Add(this.checkBoxAllowPrefixes);
            this.panelWeitereOptionen.Name = "panelWeitereOptionen";
            // 
            // checkBoxLike
            // 
            resources.ApplyResources(this.checkBoxLike, "checkBoxLike");
            this.checkBoxLike.Name = "checkBoxLike";
            this.checkBoxLike.UseVisualStyleBackColor = true;
            this.checkBoxLike.CheckedChanged += new System.EventHandler(this.checkBoxLike_CheckedChanged);
            // 
            // checkBoxAllowPrefixes
            // 
            resources.ApplyResources(this.checkBoxAllowPrefixes, "checkBoxAllowPrefixes");
            this.checkBoxAllowPrefixes.Name = "checkBoxAllowPrefixes";
            this.checkBoxAllowPrefixes.UseVisualStyleBackColor = true;
            this.checkBoxAllowPrefixes.CheckedChanged += new System.EventHandler(this.checkBoxAllowPrefixes_CheckedChanged);
            // 
            // horizontalRuleAusgabe
            // 
            resources.ApplyResources(this.horizontalRuleAusgabe, "horizontalRuleAusgabe");
            this.horizontalRuleAusgabe.Name = "horizontalRuleAusgabe";
            // 
            // dataGridViewAusgabe
            // 
            this.dataGridViewAusgabe.AllowUserToAddRows = false;
            this.dataGridViewAusgabe.AllowUserToDeleteRows = false;
            this.dataGridViewAusgabe.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridViewAusgabe.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCells;
            resources.ApplyResources(this.dataGridViewAusgabe, "dataGridViewAusgabe");
            this.dataGridViewAusgabe.Name = "dataGridViewAusgabe";
            this.dataGridViewAusgabe.ReadOnly = true;
            this.dataGridViewAusgabe.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewAusgabe.ShowActiveRowHeaderPointer = false;
            this.dataGridViewAusgabe.ShowEditingIcon = false;
            this.dataGridViewAusgabe.SelectionChanged += new System.EventHandler(this.dataGridViewAusgabe_SelectionChanged);
            // 
            // stackPanelPage
            // 
            resources.ApplyResources(this.stackPanelPage, "stackPanelPage");
            this.stackPanelPage.Controls.Add(this.horizontalRuleQuelle);
            this.stackPanelPage.Controls.Add(this.dataGridViewEingabe);
            this.stackPanelPage.Controls.Add(this.horizontalRuleOptionen);
            this.stackPanelPage.Controls.Add(this.panelOptionen);
            this.stackPanelPage.Controls.Add(this.horizontalRuleAusgabe);
            this.stackPanelPage.Controls.Add(this.dataGridViewAusgabe);
            this.stackPanelPage.Controls.Add(this.matchStatistikZuordnung);
            this.stackPanelPage.Name = "stackPanelPage";
            // 
            // matchStatistikZuordnung
            // 
            this.matchStatistikZuordnung.AutoSizeAmpel = true;
            resources.ApplyResources(this.matchStatistikZuordnung, "matchStatistikZuordnung");
            this.matchStatistikZuordnung.Name = "matchStatistikZuordnung";
            this.matchStatistikZuordnung.ThreadedCalculation = true;
            this.matchStatistikZuordnung.VisualMode = true;
            // 
            // localizedTextHinweisKeinMatch
            // 
            resources.ApplyResources(this.localizedTextHinweisKeinMatch, "localizedTextHinweisKeinMatch");
            // 
            // PageZuordnungslisteErfassen
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.stackPanelPage);
            this.Name = "PageZuordnungslisteErfassen";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewEingabe)).EndInit();
            this.panelOptionen.ResumeLayout(false);
            this.panelOptionen.PerformLayout();
            this.flowLayoutPanelOptionen.ResumeLayout(false);
            this.flowLayoutPanelOptionen.PerformLayout();
            this.panelSpalten.ResumeLayout(false);
            this.panelSpalten.PerformLayout();
            this.panelListentrennzeichen.ResumeLayout(false);
            this.panelListentrennzeichen.PerformLayout();
            this.panelIntervalltrennzeichen.ResumeLayout(false);
            this.panelIntervalltrennzeichen.PerformLayout();
            this.panelWeitereOptionen.ResumeLayout(false);
            this.panelWeitereOptionen.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAusgabe)).EndInit();
            this.stackPanelPage.ResumeLayout(false);
            this.stackPanelPage.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private global::BriveVik.Data.Matching.DataGridViewEx dataGridViewEingabe;
        private global::BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRuleQuelle;
        private global::BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRuleOptionen;
        private global::System.Windows.Forms.Panel panelOptionen;
        private global::BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat comboNachSpalte;
        private global::System.Windows.Forms.Label labelNach;
        private global::System.Windows.Forms.Label labelVon;
        private global::BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat comboVonSpalte;
        private global::System.Windows.Forms.Label labelIntervalDelimiter;
        private DelimiterChooser comboBoxIntervallDelimiter;
        private global::System.Windows.Forms.Label labelListentrenner;
        private DelimiterChooser comboBoxListDelimiter;
        private global::BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRuleAusgabe;
        private global::BriveVik.Data.Matching.DataGridViewEx dataGridViewAusgabe;
        private global::System.Windows.Forms.Panel panelIntervalltrennzeichen;
        private global::System.Windows.Forms.Panel panelListentrennzeichen;
        private global::System.Windows.Forms.Panel panelSpalten;
        private global::System.Windows.Forms.FlowLayoutPanel flowLayoutPanelOptionen;
        private global::BriveVik.Common.Controls.Containers.StackPanel stackPanelPage;
        protected global::BriveVik.Maps.Analysis.Common.UI.MiniMatchStatistik matchStatistikZuordnung;
        private global::System.Windows.Forms.Panel panelWeitereOptionen;
        private global::System.Windows.Forms.CheckBox checkBoxLike;
        private global::System.Windows.Forms.CheckBox checkBoxAllowPrefixes;
        private global::BriveVik.Common.Controls.Localization.LocalizedText localizedTextHinweisKeinMatch;
        private global::System.Windows.Forms.CheckBox checkBoxAuchZuordnungSplitten;
    }
}
