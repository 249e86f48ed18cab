/*
 * A wizard page that asks which aggregate element (district) base-layer elements should be
 * assigned to. Setting QuestionType, Aggregat or BaseKey re-runs InitDynamicContent. That method
 * binds the combo to the structure, restores the last used key and builds the labels, tooltip and
 * wizard caption from localized format strings for one of two question modes. The user can create
 * a district through a nested command, and the new district is added to the combo and selected.
 * When the page deactivates, the selection is stored on the structure component for next time.
 * GetAggregateKey hands the chosen key to the caller.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.Buttons;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Easymap.Aggregation.UI.Controls;
using BriveVik.Maps.Providers;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Controls.Textfields;
using BriveVik.WinApi;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Easymap.Aggregation.Commands.Internal;
using BriveVik.Easymap.Aggregation.Properties;

namespace BriveVik.Easymap.Aggregation.UI.Dialogs
{
    public class PageAskZuordnung : WizardPage
    {
        /// <summary>
        /// AskNewDistrict asks about a single base element identified by BaseKey. AskZuordnung
        /// phrases the question for marked elements in the plural.
        /// </summary>
        public enum QuestionTypes
        {
            AskNewDistrict, AskZuordnung
        }
        private QuestionTypes m_questionType;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private BriveVik.Easymap.Aggregation.UI.Controls.SelectAggregateComboBox comboBoxRegionen;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox cbAddZuordnung;
        private BriveVik.Common.Controls.Buttons.XamlImageButton btnCreateNewDistrict;
        private System.Windows.Forms.ToolTip toolTip1;
        private BriveVik.Common.Controls.Textfields.HintPanel panelHinweis;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextFrageNeuerDistrikt;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextAZuordnenZuB;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextNeuerDistrikt;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextASollZugeordnetWerdenZu;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextMarkierteABCSollenZugeordnetWerden;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextDieABCSollenZugeordnetWerdenZu;
        public BriveVik.Common.Controls.Localization.LocalizedText localizedTextDialogTitle;
        public BriveVik.Common.Controls.Localization.LocalizedText localizedTextFmtDistriktAnlegen;
        public BriveVik.Common.Controls.Localization.LocalizedText localizedTextDialogTitlePunkte;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextFrageNeuerPunkt;

        public PageAskZuordnung()
        {
            InitializeComponent();
        }
        public QuestionTypes QuestionType
        {
            get { return m_questionType; }
            set
            {
                // An equal value skips the rebuild. The default is AskNewDistrict, because it is
                // the first enum value, so setting that value first triggers no rebuild.
                if (m_questionType == value)
                    return;
                m_questionType = value;
                InitDynamicContent();
            }
        }
        public EMDocument Document { get; set; }
        /// <summary>
        /// Every assignment rebuilds, even with the same structure. A null structure leaves the
        /// existing labels untouched because InitDynamicContent returns early.
        /// </summary>
        public AggregationStructure Aggregat
        {
            get { return m_struktur; }
            set
            {
                m_struktur = value;
                InitDynamicContent();
            }
        }
        AggregationStructure m_struktur;
        /// <summary>
        /// The key of one element in the base layer. Null, or a key with no matching element,
        /// switches the second label to a generic wording.
        /// </summary>
        public object BaseKey
        {
            get { return m_baseKey; }
            set
            {
                m_baseKey = value;
                InitDynamicContent();
            }
        }
        object m_baseKey;

        public bool ShowNewDistrictButton
        {
            get { return btnCreateNewDistrict.Visible; }
            set { btnCreateNewDistrict.Visible = value; }
        }
        public bool ShowHinweis
        {
            get { return panelHinweis.Visible; }
            set { panelHinweis.Visible = value; }
        }
        public int AffectedElements { get; set; }

        /// <summary>
        /// Uses Caption for ILTComponent structures and ToString otherwise; a null argument throws.
        /// </summary>
        static string GetStructureName(IGeographicStructure ast)
        {
            if (ast == null)
                throw new ArgumentNullException(nameof(ast));
            var ltc = ast as BriveVik.Common.ComponentModel.ILTComponent;
            if (ltc != null)
                return ltc.Caption;
            return ast.ToString();
        }
        /// <summary>
        /// False when Aggregat or its base layer is null, so the point-specific texts apply only to
        /// PointStructure bases.
        /// </summary>
        public bool BasisSindPunkte => (Aggregat?.BaseLayer is PointStructure);
        private void InitDynamicContent()
        {
            // Requires both the structure and its base layer. Once past this point, ParentWizard
            // must be non-null, because both question branches write its caption image.
            if (Aggregat == null || Aggregat.BaseLayer == null)
                return;

            IGeographicStructure strRaum = Aggregat.BaseLayer;
            if (strRaum == null)
                return;

            comboBoxRegionen.Struktur = Aggregat;
            var emAggStructComp = Aggregat as EMAggregationStructureComponent;
            // The last used key is restored only while it is still one of the structure's current
            // district keys. A removed district falls through to the first-item default below.
            if (emAggStructComp != null && ((AggregationStructure)emAggStructComp).CurrentDistrictKeys.Cast<object>().Contains(emAggStructComp.LastZuordnungKey))
            {
                comboBoxRegionen.SelectedItem = emAggStructComp.LastZuordnungKey;
            }
            // If nothing is selected, the first item is selected. An empty combo stays at index
            // -1, which GetAggregateKey handles.
            if (comboBoxRegionen.Items.Count > 0 && comboBoxRegionen.SelectedIndex < 0)
            {
                comboBoxRegionen.SelectedIndex = 0;
            }
            if (QuestionType == QuestionTypes.AskNewDistrict)
            {
                string questionFormat = localizedTextFrageNeuerDistrikt.Value;
                if (BasisSindPunkte)
                    questionFormat = localizedTextFrageNeuerPunkt.Value;

                label1.Text = string.Format(questionFormat, GetStructureName(strRaum));

                // Looks up the base element only when a key is set. A null result selects the
                // generic two-argument text.
                ILayerElement raumEl = BaseKey == null ? null : strRaum.Elements[BaseKey];
                if (raumEl == null)
                {
                    label2.Text = string.Format((string)localizedTextAZuordnenZuB,
                        strRaum.GetEntityName(EntityNameArgs.Singular),
                        Aggregat.GetEntityName(EntityNameArgs.Singular));
                }
                else
                {
                    string elemName = ElementExtensions.GetElementName(raumEl);
                    if (string.IsNullOrEmpty(elemName))
                        elemName = "\"" + localizedTextNeuerDistrikt.Value + "\"";
                    // Format arguments by index: {0} base entity singular, {1} BaseKey, {2}
                    // element name, {3} aggregate entity singular.
                    label2.Text = string.Format(localizedTextASollZugeordnetWerdenZu.Value + ":",
                        strRaum.GetEntityName(EntityNameArgs.Singular),
                        BaseKey,
                        elemName,
                        Aggregat.GetEntityName(EntityNameArgs.Singular) );
                }
                toolTip1.SetToolTip(btnCreateNewDistrict, 
                    string.Format(localizedTextFmtDistriktAnlegen.Value, 
                    Aggregat.GetEntityName(EntityNameArgs.Singular)));
                ParentWizard.CaptionXamlImageDefinition = Resources.ZuordnungMarkierungXaml;
                // The title switches to the points variant only while it still equals the default
                // title, so a caption set by the caller is kept.
                if (BasisSindPunkte && base.Caption == localizedTextDialogTitle.Value)
                    base.Caption = localizedTextDialogTitlePunkte.Value;
            }
            else if (QuestionType == QuestionTypes.AskZuordnung)
            {
                // Format arguments by index: {0} base entity plural, {1} base structure name, {2}
                // aggregate entity singular, {3} aggregate structure name.
                label1.Text = string.Format(localizedTextMarkierteABCSollenZugeordnetWerden.Value,
                    strRaum.GetEntityName(EntityNameArgs.Plural),
                    GetStructureName(strRaum), 
                    Aggregat.GetEntityName(EntityNameArgs.Singular), 
                    GetStructureName(Aggregat));
                label2.Text = string.Format(localizedTextDieABCSollenZugeordnetWerdenZu.Value+":", 
                    strRaum.GetEntityName(EntityNameArgs.Plural));
                ParentWizard.CaptionXamlImageDefinition = Resources.ZuordnungMarkierungXaml;
            }
        }
        /// <summary>
        /// Returns the selected item when there is one. Otherwise it returns DBNull.Value if the
        /// combo text is empty, and the text itself if not.
        /// </summary>
        public object GetAggregateKey()
        {
            if (comboBoxRegionen.SelectedIndex >= 0)
                return comboBoxRegionen.SelectedItem;
            else if (string.IsNullOrEmpty(comboBoxRegionen.Text))
                return DBNull.Value;
            else
                return comboBoxRegionen.Text;
        }

        public bool ShowAddZuordnung
        {
            get { return cbAddZuordnung.Visible; }
            set { cbAddZuordnung.Visible = value; }
        }
        public bool AddZuordnung
        {
            get { return cbAddZuordnung.Checked; }
            set { cbAddZuordnung.Checked = value; }
        }

        /// <summary>
        /// Stores the current selection so the next InitDynamicContent can preselect it, provided
        /// it is still a current district.
        /// </summary>
        private void PageAskZuordnung_PageDeactivating(object sender, EventArgs e)
        {
            var comp = Aggregat as EMAggregationStructureComponent;
            if (comp != null)
                comp.LastZuordnungKey = comboBoxRegionen.SelectedItem;
        }

        /// <summary>
        /// Raising Recursions makes any DlgAskZuordnung loaded during the nested command open
        /// offset. The finally block lowers the counter again on every exit, including the early
        /// return and exceptions.
        /// </summary>
        private async void btnCreateNewDistrict_Click(object sender, EventArgs e)
        {
            DlgAskZuordnung.Recursions++;
            try
            {
                var cmd = new CommandNeuenDistriktAnlegen(this.Aggregat as EMAggregationStructureComponent, Document);
                cmd.OneDistrictOnly = true;
                cmd.Update(this);
                await cmd.ExecuteAsync(this, false);
                // When the command added no district, the combo is left as it was.
                if (cmd.LastAddedDistrict == null)
                    return;
                // The new district is added and then selected, so GetAggregateKey returns it
                // straight away.
                comboBoxRegionen.Items.Add(cmd.LastAddedDistrict);
                comboBoxRegionen.SelectedItem = cmd.LastAddedDistrict;
            }
            finally
            {
                DlgAskZuordnung.Recursions--;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageAskZuordnung));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cbAddZuordnung = new System.Windows.Forms.CheckBox();
            this.btnCreateNewDistrict = new BriveVik.Common.Controls.Buttons.XamlImageButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panelHinweis = new BriveVik.Common.Controls.Textfields.HintPanel();
            this.comboBoxRegionen = new BriveVik.Easymap.Aggregation.UI.Controls.SelectAggregateComboBox();
            this.localizedTextFrageNeuerDistrikt = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextAZuordnenZuB = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextNeuerDistrikt = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextASollZugeordnetWerdenZu = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextMarkierteABCSollenZugeordnetWerden = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextDieABCSollenZugeordnetWerdenZu = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextDialogTitle = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextFmtDistriktAnlegen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextDialogTitlePunkte = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextFrageNeuerPunkt = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.panelHinweis.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // cbAddZuordnung
            // 
            resources.ApplyResources(this.cbAddZuordnung, "cbAddZuordnung");
            this.cbAddZuordnung.Name = "cbAddZuordnung";
            this.cbAddZuordnung.UseVisualStyleBackColor = true;
            // 
            // btnCreateNewDistrict
            // 
            resources.ApplyResources(this.btnCreateNewDistrict, "btnCreateNewDistrict");
            this.btnCreateNewDistrict.Name = "btnCreateNewDistrict";
            this.btnCreateNewDistrict.UseVisualStyleBackColor = true;
            this.btnCreateNewDistrict.XamlImageDefinition = BriveVik.Easymap.Aggregation.Commands.Command_Resources.DistriktNew;
            this.btnCreateNewDistrict.Click += new System.EventHandler(this.btnCreateNewDistrict_Click);
            // 
            // panelHinweis
            // 
            this.panelHinweis.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.panelHinweis.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panelHinweis, "panelHinweis");
            this.panelHinweis.Name = "panelHinweis";
            // 
            // comboBoxRegionen
            // 
            this.comboBoxRegionen.AllowSelectNew = false;
            resources.ApplyResources(this.comboBoxRegionen, "comboBoxRegionen");
            this.comboBoxRegionen.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxRegionen.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRegionen.FormattingEnabled = true;
            this.comboBoxRegionen.Name = "comboBoxRegionen";
            this.comboBoxRegionen.ShowImageTextSeparator = true;
            this.comboBoxRegionen.Struktur = null;
            // 
            // localized texts
            // 
            resources.ApplyResources(this.localizedTextFrageNeuerDistrikt, "localizedTextFrageNeuerDistrikt");
            resources.ApplyResources(this.localizedTextAZuordnenZuB, "localizedTextAZuordnenZuB");
            resources.ApplyResources(this.localizedTextNeuerDistrikt, "localizedTextNeuerDistrikt");
            resources.ApplyResources(this.localizedTextASollZugeordnetWerdenZu, "localizedTextASollZugeordnetWerdenZu");
            resources.ApplyResources(this.localizedTextMarkierteABCSollenZugeordnetWerden, "localizedTextMarkierteABCSollenZugeordnetWerden");
            resources.ApplyResources(this.localizedTextDieABCSollenZugeordnetWerdenZu, "localizedTextDieABCSollenZugeordnetWerdenZu");
            resources.ApplyResources(this.localizedTextDialogTitle, "localizedTextDialogTitle");
            resources.ApplyResources(this.localizedTextFmtDistriktAnlegen, "localizedTextFmtDistriktAnlegen");
            resources.ApplyResources(this.localizedTextDialogTitlePunkte, "localizedTextDialogTitlePunkte");
            resources.ApplyResources(this.localizedTextFrageNeuerPunkt, "localizedTextFrageNeuerPunkt");
            // 
            // PageAskZuordnung
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelHinweis);
            this.Controls.Add(this.btnCreateNewDistrict);
            this.Controls.Add(this.cbAddZuordnung);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.comboBoxRegionen);
            this.Controls.Add(this.label1);
            this.Name = "PageAskZuordnung";
            this.PageDeactivating += new System.EventHandler(this.PageAskZuordnung_PageDeactivating);
            this.panelHinweis.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
