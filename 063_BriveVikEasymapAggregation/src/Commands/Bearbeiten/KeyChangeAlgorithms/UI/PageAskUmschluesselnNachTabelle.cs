/*
 * Wizard page on which the user picks a table and two of its columns, a key column and a name
 * column, for re-keying. On activation, OnEnterPage records whether finishing was allowed, binds
 * the offered DataSources to the table list, and hands the temporary-data wizard to the create
 * button. Choosing a table sets DataSource, fills both column lists from the table's visible
 * convertible columns, preselects a column in each, and feeds the preview. On apply, OnExitPage
 * copies the current selections into DataSource, OldKeyColumn and NewKeyColumn. Next is enabled
 * only while a data source is set, and Finish also needs the finish permission recorded at entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Data.Common;

using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.App.UIDescriptors;
using BriveVik.Common.ComponentModel;

using BriveVik.Easymap.Aggregation.UI;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Controls;
using BriveVik.Common.Collections;
using BriveVik.Maps.Aggregation.Physical;

namespace BriveVik.Easymap.Aggregation.Commands.Bearbeiten.KeyChangeAlgorithms.UI
{
    public class PageAskUmschluesselnNachTabelle : WizardPage
    {
    	/// <summary>
    	/// Finish permission captured at page entry. Each later update ANDs it with CanNext, so
    	/// this page can only withdraw Finish, never grant it.
    	/// </summary>
    	private bool m_bDefCanFinish;

    	protected System.Windows.Forms.ToolTip toolTip1;
        protected System.Windows.Forms.Label labelTabellenspalte;
        protected BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat cbTables;
        protected System.Windows.Forms.Label labelSchlüsselspalte;
        protected BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat cbColumnKeys;
        protected System.Windows.Forms.Label labelBezeichnungsspalte;
        protected BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat cbColumnNames;
        protected BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Controls.TmpDataDropDownButton btnCreateDataSource;
        protected System.Windows.Forms.Panel panelGivenDistrictData;
        internal BriveVik.Common.Controls.Localization.LocalizedText localizedTextNichtVerfuegbar;
        private BriveVik.Data.Matching.VorschauDropDown vorschau1;
        private BriveVik.Common.Controls.Textfields.HintPanel panelHinweis;
        private System.ComponentModel.IContainer components;

        #region Properties

        public AggregationStructure Struktur { get; set; }

        /// <summary>
        /// Items offered in the table list; FillTables binds them on every activation, so they must
        /// be set before the page is shown.
        /// </summary>
        public IEnumerable<object> DataSources { get; set; }

        internal NewHierarchyWizard WizardForTempDataSources { get; set; }
        
        #endregion

        public PageAskUmschluesselnNachTabelle()
        {
            InitializeComponent();
        }

        #region Output

	    /// <summary>
	    /// Also read as input: a value set before activation is preselected by FillTables.
	    /// OnSelectedTableChanged and OnExitPage overwrite it.
	    /// </summary>
	    public object DataSource { get; set; }
	    public string OldKeyColumn { get; set; }
	    public string NewKeyColumn { get; set; }
        #endregion

        protected void OnEnterPage()
        {
            // Must run before FillTables, which rewrites CanFinish from this saved value.
            m_bDefCanFinish = CanFinish;
            FillTables();

            // The create button builds temporary data sources through this wizard.
            btnCreateDataSource.UseThisWizard = WizardForTempDataSources;
            EnableControls();
        }
        
        protected void OnExitPage()
        {
        	// Outputs are re-read from the controls, so applying reports exactly what is shown at
        	// that moment.
        	DataSource = NewHierarchyStrutureWizardPage.GetDataSource(cbTables.SelectedItem);
        	OldKeyColumn = UIHelper.GetSelectedColumnName(cbColumnKeys);
        	NewKeyColumn = UIHelper.GetSelectedColumnName(cbColumnNames);
        }

        protected virtual bool CanNextAllowed
        {
        	// Only a chosen data source is required; the column selections are not checked here.
        	get { return DataSource != null; }
        }
        
        private void FillTables()
        {
        	cbTables.Descriptor = TableUIDescriptor.Default;
        	cbTables.DataSource = DataSources;
	        // Restores an earlier choice when the page is entered again.
	        if (DataSource != null)
	        {
	        	cbTables.SelectedItem = DataSource;
	        }
            CanNext = CanNextAllowed;
            CanFinish = m_bDefCanFinish && CanNext;
        }

        #region PageEvents

        private void cbTables_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        	OnSelectedTableChanged();
        }

        /// <summary>
        /// Accepts either a data source directly or a provider of one, whose GetList is called on
        /// each use. Returns null when DataSource is neither.
        /// </summary>
        private IDataSource GetAsDataSource()
        {
        	var ds = DataSource as IDataSource;
        	if (ds == null && DataSource is IDataSourceSource)
        	{
        		ds = ((IDataSourceSource)DataSource).GetList();
        	}
        	return ds;
        }
        
        protected virtual void OnSelectedTableChanged()
        {
            // DataSource is set at once rather than only on exit, so GetAsDataSource,
            // GetBestKeyToColumn and CanNextAllowed all see the new table.
            DataSource = NewHierarchyStrutureWizardPage.GetDataSource(cbTables.SelectedItem);
        	IDataSource table = GetAsDataSource();
        	// No columns can be offered without a table, and the Next/Finish state then follows
        	// the current data source.
        	if (table == null)
        	{
        		CanNext = CanNextAllowed;
        		CanFinish = m_bDefCanFinish && CanNext;
        		return;
        	}
        	
        	cbColumnKeys.Descriptor = TableUIDescriptor.Default;
        	// Both column lists are bound to the same columns in the order GetOrdered yields.
        	cbColumnKeys.DataSource = table.VisibleConvertibleColumns().GetOrdered();
            // Taken from the unordered column sequence, so the preselected key column need not be
            // the first entry the list shows.
            var c = GetBestKeyToColumn();
            if (c != null)
            {
	            cbColumnKeys.SelectedItem = c;
            }
            
            cbColumnNames.Descriptor = TableUIDescriptor.Default;
	        cbColumnNames.DataSource = table.VisibleConvertibleColumns().GetOrdered();
            
	        // The name column defaults to the first listed column, or to null when the table
	        // offers none.
	        cbColumnNames.SelectedItem = cbColumnNames.DataSource.Cast<object>().FirstOrDefault();

            // The preview shows the raw selected item, which may be a provider rather than the
            // resolved table.
            vorschau1.DataSource = DataSource;

            CanNext = CanNextAllowed;
	        CanFinish = m_bDefCanFinish && CanNext;
        }

        private void cbColumnKeys_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        }

        private void cbColumnNames_SelectedIndexChanged(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Returns the first visible convertible column, looked up by name in Columns, or null when
        /// there is no table or no such column. The index is fixed at 0.
        /// </summary>
        private Column GetBestKeyToColumn()
        {
        	if (GetAsDataSource() == null) return null;
            var colsAll = GetAsDataSource().VisibleConvertibleColumns();
            	
            var sortedColsNames = colsAll.Select(col => col.Name).ToList();
            if (sortedColsNames.Count == 0) return null;

            const int i = 0;
            return GetAsDataSource().Columns[sortedColsNames[i]];
        }
        
        #endregion

        private void EnableControls()
        {
            // Same Next and Finish rule as after filling the tables.
            CanNext = CanNextAllowed;
            CanFinish = m_bDefCanFinish && CanNext;
        }

        protected override bool OnPageApply(ApplyReasons r)
        {
            // Outputs are captured before the base apply, so the wizard reads the final
            // selections.
            OnExitPage();
            return base.OnPageApply(r);
        }

        protected override void OnPageActivating()
        {
            // Page state is rebuilt before the base activation runs.
            OnEnterPage();
            base.OnPageActivating();
        }

        private void btnCreateDataSource_DataSourceAdded(object sender, TmpDataDropDownButton.DataSourceAddedEventArgs e)
        {
	        // When a source was added, the table list is rebound and the new source selected,
	        // which raises SelectedItemChanged and refills the column lists.
	        if (e.DataSource == null) return;
            FillTables();
        	cbTables.SelectedItem = e.DataSource;
        }

        #region Windows Forms Designer generated code

        /// <summary>
        /// Disposes the designer's component container (tooltip, localized text) along with the
        /// page.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
    	
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageAskUmschluesselnNachTabelle));
            this.labelTabellenspalte = new System.Windows.Forms.Label();
            this.cbTables = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
            this.labelSchlüsselspalte = new System.Windows.Forms.Label();
            this.cbColumnKeys = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
            this.labelBezeichnungsspalte = new System.Windows.Forms.Label();
            this.cbColumnNames = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
            this.btnCreateDataSource = new BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Controls.TmpDataDropDownButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panelGivenDistrictData = new System.Windows.Forms.Panel();
            this.panelHinweis = new BriveVik.Common.Controls.Textfields.HintPanel();
            this.vorschau1 = new BriveVik.Data.Matching.VorschauDropDown();
            this.localizedTextNichtVerfuegbar = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.panelGivenDistrictData.SuspendLayout();
            this.panelHinweis.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelTabellenspalte
            // 
            resources.ApplyResources(this.labelTabellenspalte, "labelTabellenspalte");
            this.labelTabellenspalte.Name = "labelTabellenspalte";
            // 
            // cbTables
            // 
            resources.ApplyResources(this.cbTables, "cbTables");
            this.cbTables.Name = "cbTables";
            this.cbTables.SelectedItemChanged += new System.EventHandler(this.cbTables_SelectedIndexChanged);
            // 
            // labelSchlüsselspalte
            // 
            resources.ApplyResources(this.labelSchlüsselspalte, "labelSchlüsselspalte");
            this.labelSchlüsselspalte.BackColor = System.Drawing.Color.Transparent;
            this.labelSchlüsselspalte.Name = "labelSchlüsselspalte";
            // 
            // cbColumnKeys
            // 
            resources.ApplyResources(this.cbColumnKeys, "cbColumnKeys");
            this.cbColumnKeys.Name = "cbColumnKeys";
            this.cbColumnKeys.SelectedItemChanged += new System.EventHandler(this.cbColumnKeys_SelectedIndexChanged);
            // 
            // labelBezeichnungsspalte
            // 
            this.labelBezeichnungsspalte.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelBezeichnungsspalte, "labelBezeichnungsspalte");
            this.labelBezeichnungsspalte.Name = "labelBezeichnungsspalte";
            // 
            // cbColumnNames
            // 
            resources.ApplyResources(this.cbColumnNames, "cbColumnNames");
            this.cbColumnNames.Name = "cbColumnNames";
            this.cbColumnNames.SelectedItemChanged += new System.EventHandler(this.cbColumnNames_SelectedIndexChanged);
            // 
            // btnCreateDataSource
            // 
            resources.ApplyResources(this.btnCreateDataSource, "btnCreateDataSource");
            this.btnCreateDataSource.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnCreateDataSource.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.btnCreateDataSource.Name = "btnCreateDataSource";
            this.btnCreateDataSource.Page = this;
            this.btnCreateDataSource.ShowImportClipboard = false;
            this.toolTip1.SetToolTip(this.btnCreateDataSource, resources.GetString("btnCreateDataSource.ToolTip"));
            this.btnCreateDataSource.DataSourceAdded += new System.EventHandler<BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Controls.TmpDataDropDownButton.DataSourceAddedEventArgs>(this.btnCreateDataSource_DataSourceAdded);
            // 
            // panelGivenDistrictData
            // 
            this.panelGivenDistrictData.Controls.Add(this.panelHinweis);
            this.panelGivenDistrictData.Controls.Add(this.vorschau1);
            this.panelGivenDistrictData.Controls.Add(this.labelTabellenspalte);
            this.panelGivenDistrictData.Controls.Add(this.btnCreateDataSource);
            this.panelGivenDistrictData.Controls.Add(this.cbTables);
            this.panelGivenDistrictData.Controls.Add(this.labelSchlüsselspalte);
            this.panelGivenDistrictData.Controls.Add(this.cbColumnKeys);
            this.panelGivenDistrictData.Controls.Add(this.labelBezeichnungsspalte);
            this.panelGivenDistrictData.Controls.Add(this.cbColumnNames);
            resources.ApplyResources(this.panelGivenDistrictData, "panelGivenDistrictData");
            this.panelGivenDistrictData.Name = "panelGivenDistrictData";
            // 
            // panelHinweis
            // 
            resources.ApplyResources(this.panelHinweis, "panelHinweis");
            this.panelHinweis.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.panelHinweis.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelHinweis.Name = "panelHinweis";
            // 
            // vorschau1
            // 
            resources.ApplyResources(this.vorschau1, "vorschau1");
            this.vorschau1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.vorschau1.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.vorschau1.Name = "vorschau1";
            // 
            // localizedTextNichtVerfuegbar
            // 
            resources.ApplyResources(this.localizedTextNichtVerfuegbar, "localizedTextNichtVerfuegbar");
            // 
            // PageAskUmschluesselnNachTabelle
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelGivenDistrictData);
            this.Name = "PageAskUmschluesselnNachTabelle";
            this.panelGivenDistrictData.ResumeLayout(false);
            this.panelGivenDistrictData.PerformLayout();
            this.panelHinweis.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
    }
}
