/*
 * Wizard page that collects the settings for creating a district table: which column groups to
 * include, an optional extra data source chosen in an embedded settings panel, a layer to couple
 * with, and the table caption. Most public properties pass straight through to the panel or to
 * checkboxes. The data source and key column read back null unless the extra-data checkbox is
 * checked. The caption box suggests the original caption, extended by the chosen data source,
 * until the user edits it, and marks a caption that a data or view component of the document
 * already uses. The dialog class at the end wraps this single page in a command-mode wizard.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Win32;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.Controls.HighDPI;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Controls.Boxes;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Providers;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.Aggregation.UI.Dialogs.AggregatedTable
{
    public class PageCreateDistrictTable : WizardPage
    {
        /// <summary>
        /// Base caption set through TableCaption; while it is null, no caption suggestion is
        /// computed.
        /// </summary>
        private string m_orgTableCaption = null;
        private IEnumerable<GeographicLayer> m_koppelbareLayer = null;
        private System.ComponentModel.IContainer components;
        protected HorizontalRule horizontalRuleDaten;
        private CheckBox cbNameFarbe;
        private CheckBox cbDistriktZusatzdaten;
        private CheckBox cbZuordnungen;
        protected HorizontalRule horizontalRule1;
        private CheckBox cbZusatzdaten;
        private PanelAskAggregtatedTableSettings panelZusatzdaten;
        protected HorizontalRule horizontalRule2;
        private TextBox textBoxTableCaption;
        protected HorizontalRule horizontalRule3;
        private TypeDescriptionComboBoxTree cbKopplungsebene;
        private BriveVik.Common.Controls.HighDPI.ErrorProvider errorProvider1;
        private LocalizedText localizedTextErrCaptionSchonVergeben;
        /// <summary>
        /// Set to true by every TextChanged, including changes made in code. For that reason, the
        /// TableCaption setter and RecalcCaptionVorschlag set it back to false after they write the
        /// text themselves.
        /// </summary>
        private bool m_bCaptionManualEdited = false;

        public PageCreateDistrictTable()
        {
            InitializeComponent();

            // Enables or disables the panel to match the initial state of the extra-data checkbox.
            EnablePanel();

	        cbKopplungsebene.OverrideLabelSkipCategories = 0;
            // The combo's descriptor skips the Container category.
            cbKopplungsebene.Descriptor = WindowlessComponentTypeDescriptor.Default.SkipCategories(LTComponentTypeDescriptor.ComponentCategories.Container);
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IGeographicStructure Struktur
        {
            get { return panelZusatzdaten.Struktur; }
            set { panelZusatzdaten.Struktur = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IGeographicStructure StrukturFuerTabelle
        {
            get { return panelZusatzdaten.StrukturFuerTabelle; }
            set { panelZusatzdaten.StrukturFuerTabelle = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public EMDocument Document
        {
            get { return panelZusatzdaten.Document; }
            // AvailableTables is read after the document is assigned, so the extra-data checkbox
            // is enabled only when the panel then lists at least one table.
            set { panelZusatzdaten.Document = value; cbZusatzdaten.Enabled = panelZusatzdaten.AvailableTables.Count() > 0; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BriveVik.Common.ComponentModel.ILTComponent SelectedDataSource
        {
            // Returns null while the checkbox is unchecked, even if the panel still holds a
            // selection; the setter writes to the panel in either case.
            get { return cbZusatzdaten.Checked ? panelZusatzdaten.SelectedDataSource : null; }
            set { panelZusatzdaten.SelectedDataSource = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedKeyColumnName
        {
            get { return cbZusatzdaten.Checked ? panelZusatzdaten.SelectedKeyColumnName : null; }
            set { panelZusatzdaten.SelectedKeyColumnName = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string TableCaption
        {
            get { return textBoxTableCaption.Text; }
            // Trace: setting Text fires TextChanged, which sets the flag to true; the last
            // assignment here then clears it, so a caption set in code counts as unedited.
            set { textBoxTableCaption.Text = value; m_orgTableCaption = value; m_bCaptionManualEdited = false; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AddNameAndColor
        {
            get { return cbNameFarbe.Checked; }
            set { cbNameFarbe.Checked = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AddDistrictZusatzdaten
        {
            get { return cbDistriktZusatzdaten.Checked; }
            set { cbDistriktZusatzdaten.Checked = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AddZuordnungen
        {
            get { return cbZuordnungen.Checked; }
            set { cbZuordnungen.Checked = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowAddZuordnungen
        {
            get { return cbZuordnungen.Enabled; }
            set { cbZuordnungen.Enabled = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string AddZuordnungenText
        {
            get { return cbZuordnungen.Text; }
            set { cbZuordnungen.Text = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DistriktZusatzdatenText
        {
            get { return cbDistriktZusatzdaten.Text; }
            set { cbDistriktZusatzdaten.Text = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<GeographicLayer> KoppelbareLayer
        {
            get { return m_koppelbareLayer; }
            set
			{
				m_koppelbareLayer = value;

				// The stored sequence becomes the combo's data source. KoppelnMit reads the
				// selected item back and gets null when that item is not a GeographicLayer.
				cbKopplungsebene.DataSource = m_koppelbareLayer;
			}
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GeographicLayer KoppelnMit
        {
            get { return cbKopplungsebene.SelectedItem as GeographicLayer; }
            set { cbKopplungsebene.SelectedItem = value; }
        }

        private void cbZusatzdaten_CheckedChanged(object sender, EventArgs e)
        {
            // Enables or disables the panel first, then recomputes the caption suggestion for the
            // new checkbox state.
            EnablePanel();
            RecalcCaptionVorschlag();
        }

        private void EnablePanel()
        {
            panelZusatzdaten.Enabled = cbZusatzdaten.Checked;
        }

        /// <summary>
        /// Searches DataManager first, then ViewManager. A component that is found but deleted does
        /// not count as taken.
        /// </summary>
        private bool TableWithCaptionExists(string caption)
        {
            var t = BriveVik.Common.ComponentModel.LTComponentHelper.FindComponentByCaption(Document.DataManager, caption);
            if (!t.IsNullOrDeleted())
                return true;
            t = BriveVik.Common.ComponentModel.LTComponentHelper.FindComponentByCaption(Document.ViewManager, caption);
            if (!t.IsNullOrDeleted())
                return true;
            return false;
        }

        private void textBoxTableCaption_TextChanged(object sender, EventArgs e)
        {
            // The error text is built from the localized template and the caption; passing null
            // clears the error.
            if (TableWithCaptionExists(textBoxTableCaption.Text))
                errorProvider1.SetError(textBoxTableCaption, String.Format( localizedTextErrCaptionSchonVergeben.Value, textBoxTableCaption.Text));
            else
                errorProvider1.SetError(textBoxTableCaption, null);
            m_bCaptionManualEdited = true;
        }

        /// <summary>
        /// Example: original caption "Sales" and a selected source named "Regions" with the box
        /// checked give "Sales + Regions"; with the box unchecked or no source selected the result
        /// is "Sales". Nothing happens after a manual edit or when there is no original caption.
        /// </summary>
        private void RecalcCaptionVorschlag()
        {
            if (m_bCaptionManualEdited)
                return;
            if (m_orgTableCaption == null)
                return;

            var dsSel = panelZusatzdaten.SelectedDataSource;
            if ((null == dsSel) || !cbZusatzdaten.Checked)
                textBoxTableCaption.Text = m_orgTableCaption;
            else
                textBoxTableCaption.Text = String.Format( "{0} + {1}", m_orgTableCaption, dsSel.Caption);
            // The writes above fire TextChanged, which marks the caption as edited, so the flag is
            // cleared again here.
            m_bCaptionManualEdited = false;
        }

        private void panelZusatzdaten_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to SelectedDataSource start a new suggestion.
            if( e.PropertyName == nameof( PanelAskAggregtatedTableSettings.SelectedDataSource ) )
                RecalcCaptionVorschlag();
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {

            if( disposing )
            {
                // The container holds the error provider and the localized text, both of which
                // InitializeComponent creates with it.
                if(components != null)
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageCreateDistrictTable));
            this.horizontalRuleDaten = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.cbNameFarbe = new System.Windows.Forms.CheckBox();
            this.cbDistriktZusatzdaten = new System.Windows.Forms.CheckBox();
            this.cbZuordnungen = new System.Windows.Forms.CheckBox();
            this.horizontalRule1 = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.cbZusatzdaten = new System.Windows.Forms.CheckBox();
            this.horizontalRule2 = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.textBoxTableCaption = new System.Windows.Forms.TextBox();
            this.panelZusatzdaten = new BriveVik.Easymap.Aggregation.UI.Dialogs.PanelAskAggregtatedTableSettings();
            this.horizontalRule3 = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.cbKopplungsebene = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxTree();
            this.errorProvider1 = new BriveVik.Common.Controls.HighDPI.ErrorProvider(this.components);
            this.localizedTextErrCaptionSchonVergeben = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // horizontalRuleDaten
            // 
            resources.ApplyResources(this.horizontalRuleDaten, "horizontalRuleDaten");
            this.horizontalRuleDaten.Name = "horizontalRuleDaten";
            // 
            // cbNameFarbe
            // 
            resources.ApplyResources(this.cbNameFarbe, "cbNameFarbe");
            this.cbNameFarbe.Name = "cbNameFarbe";
            this.cbNameFarbe.UseVisualStyleBackColor = true;
            // 
            // cbDistriktZusatzdaten
            // 
            resources.ApplyResources(this.cbDistriktZusatzdaten, "cbDistriktZusatzdaten");
            this.cbDistriktZusatzdaten.Name = "cbDistriktZusatzdaten";
            this.cbDistriktZusatzdaten.UseVisualStyleBackColor = true;
            // 
            // cbZuordnungen
            // 
            resources.ApplyResources(this.cbZuordnungen, "cbZuordnungen");
            this.cbZuordnungen.Name = "cbZuordnungen";
            this.cbZuordnungen.UseVisualStyleBackColor = true;
            // 
            // horizontalRule1
            // 
            resources.ApplyResources(this.horizontalRule1, "horizontalRule1");
            this.horizontalRule1.Name = "horizontalRule1";
            // 
            // cbZusatzdaten
            // 
            resources.ApplyResources(this.cbZusatzdaten, "cbZusatzdaten");
            this.cbZusatzdaten.Name = "cbZusatzdaten";
            this.cbZusatzdaten.UseVisualStyleBackColor = true;
            this.cbZusatzdaten.CheckedChanged += new System.EventHandler(this.cbZusatzdaten_CheckedChanged);
            // 
            // horizontalRule2
            // 
            resources.ApplyResources(this.horizontalRule2, "horizontalRule2");
            this.horizontalRule2.Name = "horizontalRule2";
            // 
            // textBoxTableCaption
            // 
            resources.ApplyResources(this.textBoxTableCaption, "textBoxTableCaption");
            this.textBoxTableCaption.Name = "textBoxTableCaption";
            this.textBoxTableCaption.TextChanged += new System.EventHandler(this.textBoxTableCaption_TextChanged);
            // 
            // panelZusatzdaten
            // 
            resources.ApplyResources(this.panelZusatzdaten, "panelZusatzdaten");
            this.panelZusatzdaten.ListPseudoNoTable = false;
            this.panelZusatzdaten.Name = "panelZusatzdaten";
            this.panelZusatzdaten.ShowStrukturFuerTabelle = true;
            this.panelZusatzdaten.TableFilter = null;
            this.panelZusatzdaten.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.panelZusatzdaten_PropertyChanged);
            // 
            // horizontalRule3
            // 
            resources.ApplyResources(this.horizontalRule3, "horizontalRule3");
            this.horizontalRule3.Name = "horizontalRule3";
            // 
            // cbKopplungsebene
            // 
            resources.ApplyResources(this.cbKopplungsebene, "cbKopplungsebene");
            this.cbKopplungsebene.AutosizeDropDownWidth = false;
            this.cbKopplungsebene.DefaultDropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.Right;
            this.cbKopplungsebene.Name = "cbKopplungsebene";
            this.cbKopplungsebene.OverrideDropDownSkipCategories = BriveVik.WindowlessComponents.LTComponentTypeDescriptor.ComponentCategories.Container;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // localizedTextErrCaptionSchonVergeben
            // 
            resources.ApplyResources(this.localizedTextErrCaptionSchonVergeben, "localizedTextErrCaptionSchonVergeben");
            // 
            // PageCreateDistrictTable
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbKopplungsebene);
            this.Controls.Add(this.textBoxTableCaption);
            this.Controls.Add(this.panelZusatzdaten);
            this.Controls.Add(this.cbZusatzdaten);
            this.Controls.Add(this.cbZuordnungen);
            this.Controls.Add(this.cbDistriktZusatzdaten);
            this.Controls.Add(this.cbNameFarbe);
            this.Controls.Add(this.horizontalRuleDaten);
            this.Controls.Add(this.horizontalRule1);
            this.Controls.Add(this.horizontalRule2);
            this.Controls.Add(this.horizontalRule3);
            this.Name = "PageCreateDistrictTable";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }

    /// <summary>
    /// Single-page wizard whose caption, title and description are copied from the page at
    /// construction time.
    /// </summary>
    public class DlgAskAggregtatedTableSettings : WizardDialog
    {
        /// <summary>
        /// Public field through which callers configure the page and read its results.
        /// </summary>
        public PageCreateDistrictTable PageCreateDistrictTable = new PageCreateDistrictTable();

        public DlgAskAggregtatedTableSettings()
        {
            this.Pages.Add(this.PageCreateDistrictTable);
            this.ConstantHeader = true;
            this.Caption = this.PageCreateDistrictTable.Caption;
            this.Title = this.Caption;
            this.Description = this.PageCreateDistrictTable.Description;
            this.WizardMode = WizardModes.CommandMode;
        }
    }
}
