/*
 * Wizard page that defines a lookup column: the user picks a key column of the source data source,
 * another table of the document, that table's key and value columns, a key match type and an
 * aggregation mode for the value. Most setters only store a name; PageActivating reloads every
 * list and then looks the stored names up again. Picking a foreign table refills both foreign
 * column lists, and picking a value column rebuilds the aggregation list for its property type.
 * ValidatePage runs after each selection change to set CanNext and CanFinish, and FinishPressed
 * writes the caption back to Column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.UIElements;
using BriveVik.Data.Aggregation;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns.Reference;
using BriveVik.Easymap.App.UIDescriptors;
using BriveVik.Easymap.App.Doc;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Help;

namespace BriveVik.Easymap.App.CalculatedData.UI
{
    [LTHelpAttribute("Nachschlagespalte")]
    public class LookupExpressionPage : WizardPage
    {


        /// <summary>
        /// Builds the match-type choices as key/caption pairs. The designer sets ValueMember to
        /// "Key" and DisplayMember to "Value", so SelectedMatchType reads the enum straight from
        /// SelectedValue. All four table and column pickers share the descriptor from
        /// TableUIDescriptor.Default.
        /// </summary>
        public LookupExpressionPage()
        {
            this.InitializeComponent();

            var dict = new Dictionary<ReferenceMatchType, string>();
            var converter = new ReferenceMatchTypeConverter();
            dict.Add(ReferenceMatchType.ExactMatch, converter.ConvertToString(ReferenceMatchType.ExactMatch));
            dict.Add(ReferenceMatchType.StartsWith, converter.ConvertToString(ReferenceMatchType.StartsWith));


            this.cmbMatchType.DataSource = dict.ToArray();

            this.cmbForeignKeyColumn.Descriptor = TableUIDescriptor.Default;
            this.cmbForeignTable.Descriptor = this.cmbForeignKeyColumn.Descriptor;
            this.cmbForeignValueColumn.Descriptor = this.cmbForeignKeyColumn.Descriptor;

            this.cmbSourceKeyColumn.Descriptor = this.cmbForeignKeyColumn.Descriptor;

            this.EnableEditCaption = true;
        }

        private IDataSource _DataSource;


        public IDataSource DataSource
        {
            // Order of precedence: an explicitly set source first, then the edited column's
            // source, else null. PageActivating uses the result without a null check, so one of
            // the two must be present before the page is shown.
            get { if (_DataSource != null) { return _DataSource; } if (this.Column != null) { return this.Column.DataSource; } return null; }
            set
            {
                // Besides storing the value, this refreshes the source-table label's text and
                // tooltip; assigning null clears both.
                _DataSource = value;
                TypeDescription ltcToolTip = null;
                this.uiLabelQuelltabelle.Text = _DataSource?.Caption;
                if (_DataSource != null)
                {
                    ltcToolTip = TableUIDescriptor.Default.GetTypeDescription(_DataSource);
                }
                this.uiLabelQuelltabelle.TypeDescription = ltcToolTip;
            }
        }

        public EMReferenceColumn Column { get; set; }
        private string m_SavedSelectedSourceKeyColumnName;

        public string SelectedSourceKeyColumnName
        {


            get
            {
                // Reads the live combo selection and needs one to exist; ValidatePage allows Next
                // and Finish only when a source key column is selected.
                return ((Column)this.cmbSourceKeyColumn.SelectedItem).Name;
            }
            set
            {



                // Does not touch the combo. The name is kept until the next PageActivating, which
                // selects the matching column in the reloaded list; a name with no match leaves
                // the selection empty.
                m_SavedSelectedSourceKeyColumnName = value;
            }
        }


        private string m_SavedSelectedForeignTableName;


        public string SelectedForeignTableName
        {


            get
            {
                return ((ILTComponent)this.cmbForeignTable.SelectedItem).Name;
            }
            set
            {
                
                m_SavedSelectedForeignTableName = value;
            }
        }

        /// <summary>
        /// Returns the live selection, or null when no table is chosen.
        /// </summary>
        public ILTComponent SelectedForeignTable => (ILTComponent)this.cmbForeignTable.SelectedItem;

        public string SelectedForeignTableCaption => ((ILTComponent)this.cmbForeignTable.SelectedItem).Caption;


        private string m_SavedSelectedForeignKeyColumnName;


        public string SelectedForeignKeyColumnName
        {


            get
            {
                return ((PropertyDescriptor)this.cmbForeignKeyColumn.SelectedItem).Name;
            }
            set
            {
                
                m_SavedSelectedForeignKeyColumnName = value;
            }
        }




        private string m_SavedSelectedForeignValueColumnName;



        public string SelectedForeignValueColumnName
        {


            get
            {
                return ((PropertyDescriptor)this.cmbForeignValueColumn.SelectedItem).Name;
            }
            set
            {
                m_SavedSelectedForeignValueColumnName = value;
            }
        }

        public string SelectedForeignValueColumnCaption => ((PropertyDescriptor)this.cmbForeignValueColumn.SelectedItem).DisplayName;


        /// <summary>
        /// Aggregation mode to restore whenever the aggregation list is rebuilt; set by the
        /// property setter and by user choices in cmbAggregation.
        /// </summary>
        private AggregationMode m_SavedAggregationMode;

        public AggregationMode SelectedAggregationMode
        {
            get
            {
                if (this.cmbAggregation.SelectedItem != null)
                {
                    return ((IAggregationMode)this.cmbAggregation.SelectedItem).AggregationMode;
                }

                // Used while the aggregation list is empty, for example before any value column is
                // chosen.
                return AggregationMode.Last;
            }
            set
            {


                m_SavedAggregationMode = value;
            }
        }

        public ReferenceMatchType SelectedMatchType
        {




            get
            {
                return (ReferenceMatchType)this.cmbMatchType.SelectedValue;
            }
            set
            {


                // Unlike the name setters, this applies at once, because the match-type list is
                // already filled by the constructor.
                this.cmbMatchType.SelectedValue = value;
            }
        }

        public bool EnableEditCaption { get; set; }

        /// <summary>
        /// Clears both foreign column lists first, so an empty table selection leaves them empty.
        /// The table is used as the list if it is an IBindingList, otherwise the list from its
        /// IListSource; TypedListHelper.Columns is then called once for each combo.
        /// </summary>
        private void FillForeignColumns()
        {
            this.cmbForeignValueColumn.DataSource = null;
            this.cmbForeignKeyColumn.DataSource = null;

            if (this.cmbForeignTable.SelectedItem == null)
            {
                return;
            }
            ILTComponent comp = (ILTComponent)this.cmbForeignTable.SelectedItem;
            IBindingList bl = null;
            if (comp is IBindingList)
            {
                bl = (IBindingList)comp;
            }
            else if (comp is IListSource)
            {
                bl = (IBindingList)((IListSource)comp).GetList();
            }

            this.cmbForeignKeyColumn.DataSource = TypedListHelper.Columns(bl, false);
            this.cmbForeignValueColumn.DataSource = TypedListHelper.Columns(bl, false);
        }

        private void cmbForeignTable_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Dropping the old selections before refilling keeps column descriptors of the
            // previous table from being treated as valid; ValidatePage then sees the page as
            // incomplete until new columns are picked.
            this.cmbForeignKeyColumn.SelectedItem = null;
            this.cmbForeignValueColumn.SelectedItem = null;
            this.FillForeignColumns();

            this.ValidatePage();

        }

        public EMDocument Document { get; set; }


        public string EditCaption
        {
            get
            {
                return this.txtCaption.Text;
            }
            set
            {
                this.txtCaption.Text = value;
            }
        }

        private void LookupExpressionPage_PageActivating(object sender, EventArgs e)
        {
            // Clearing first makes the assignment rebind even when the same column collection is
            // assigned again.
            this.cmbSourceKeyColumn.DataSource = null;
            this.cmbSourceKeyColumn.DataSource = this.DataSource.Columns.ColumnsNotHidden;
            if (this.Document == null)
                this.Document = this.DataSource.EMDocument(true);
            // Offers the document's sorted data sources after ExcludeSelf has filtered them for
            // this source.
            this.cmbForeignTable.DataSource = this.Document.ViewManager.DataSourcesSorted.ExcludeSelf(Document, this.DataSource);

            if (!string.IsNullOrEmpty(m_SavedSelectedSourceKeyColumnName))
            {
                this.cmbSourceKeyColumn.SelectedItem = ((IEnumerable<Column>)this.cmbSourceKeyColumn.DataSource).Where((c) => c.Name == this.m_SavedSelectedSourceKeyColumnName).FirstOrDefault();

            }

            if (!string.IsNullOrEmpty(m_SavedSelectedForeignTableName))
            {
                // Restoring the table comes before the two foreign column names, because the
                // table's change handler is what fills the foreign column lists that those lookups
                // search.
                this.cmbForeignTable.SelectedItem = ((IEnumerable<ILTComponent>)this.cmbForeignTable.DataSource).Where((c) => c.Name == this.m_SavedSelectedForeignTableName).FirstOrDefault();

            }

            if (!string.IsNullOrEmpty(m_SavedSelectedForeignKeyColumnName))
            {
                // While the list is still null the stored name stays pending and no selection is
                // made.
                if (this.cmbForeignKeyColumn.DataSource != null)
                {
                    this.cmbForeignKeyColumn.SelectedItem = ((IEnumerable<PropertyDescriptor>)this.cmbForeignKeyColumn.DataSource).Where((c) => c.Name == this.m_SavedSelectedForeignKeyColumnName).FirstOrDefault();
                }
            }

            if (!string.IsNullOrEmpty(m_SavedSelectedForeignValueColumnName))
            {
                if (this.cmbForeignValueColumn.DataSource != null)
                {
                    this.cmbForeignValueColumn.SelectedItem = ((IEnumerable<PropertyDescriptor>)this.cmbForeignValueColumn.DataSource).Where((c) => c.Name == this.m_SavedSelectedForeignValueColumnName).FirstOrDefault();
                }
            }

            if (this.Column != null)
            {
                // For an existing column its caption replaces anything set through EditCaption
                // before activation, on every activation.
                this.txtCaption.Text = this.Column.Caption;
            }

            this.txtCaption.Enabled = this.EnableEditCaption;
            this.labelCaption.Enabled = this.EnableEditCaption;

            this.ValidatePage();
        }

        private void ValidatePage()
        {
            // Only the four table and column choices count. Match type and aggregation are not
            // checked, and CanNext and CanFinish always get the same value.
            this.CanFinish = this.CanNext = this.cmbSourceKeyColumn.SelectedItem != null && this.cmbForeignTable.SelectedItem != null && this.cmbForeignKeyColumn.SelectedItem != null && this.cmbForeignValueColumn.SelectedItem != null;
        }

        private void cmbSourceKeyColumn_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ValidatePage();


        }

        private void cmbForeignKeyColumn_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ValidatePage();

        }
        /// <summary>
        /// True while the aggregation list is being rebuilt in code, so
        /// cmbAggregation_SelectedIndexChanged does not take the selections that happen then as
        /// user choices.
        /// </summary>
        private bool m_AggModeChanging;


        private void cmbForeignValueColumn_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ValidatePage();

            this.cmbAggregation.DataSource = null;
            if (this.cmbForeignValueColumn.SelectedItem == null)
            {
                return;
            }

            // The choices depend on the value column's type. Example: with Last saved and a list
            // containing Last, that item is selected; otherwise the first item is selected.
            var aggM = AggregationModeProvider.GetAggregationModeObjects(((PropertyDescriptor)this.cmbForeignValueColumn.SelectedItem).PropertyType);
            this.cmbAggregation.DisplayMember = "Description";
            // Binding and selecting in code raise SelectedIndexChanged. The flag stops those
            // events from overwriting the saved mode, and finally clears it even if binding
            // throws.
            m_AggModeChanging = true;
            try
            {


                this.cmbAggregation.DataSource = aggM;
                foreach (IAggregationMode aggmode in this.cmbAggregation.Items)
                {
                    if (aggmode.AggregationMode == m_SavedAggregationMode)
                        this.cmbAggregation.SelectedItem = aggmode;
                }
                if (this.cmbAggregation.SelectedItem == null && this.cmbAggregation.Items.Count > 0)
                    this.cmbAggregation.SelectedIndex = 0;
            }
            finally
            {
                m_AggModeChanging = false;
            }

        }

        private void cmbAggregation_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ValidatePage();
            // Only user changes update the saved mode, so a mode remembered for one value column
            // still applies after switching through a column type whose list lacks it.
            if (!m_AggModeChanging)
            {
                if (this.cmbAggregation.SelectedItem != null)
                {
                    m_SavedAggregationMode = ((IAggregationMode)this.cmbAggregation.SelectedItem).AggregationMode;
                }
            }
        }

        private void LookupExpressionPage_FinishPressed(object sender, CancelEventArgs e)
        {

            // Read before the caption is changed; it needs a value column to be selected, which
            // CanFinish already demands.
            var fvContentColumnName = this.SelectedForeignValueColumnCaption;
            if (this.Column is not null)
            {
                this.Column.Caption = this.txtCaption.Text;
                // An empty caption is replaced by the resource format filled with the foreign
                // table caption and the value column caption. The event is never cancelled, and
                // nothing is written when Column is null.
                if (string.IsNullOrEmpty(this.Column.Caption))
                {
                    this.Column.Caption = string.Format(CalculatedData_Resources.ReferenceColumnCaption, this.SelectedForeignTableCaption, fvContentColumnName);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
            // The column reference is dropped only after the components and the base control have
            // been disposed.
            this.Column = null;
        }

        #region Component Designer generated code

        /// <summary>
        /// Besides layout, this wires the events: the table and column pickers raise
        /// SelectedItemChanged, cmbAggregation raises SelectedIndexChanged, and PageActivating and
        /// FinishPressed are attached to the page itself.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LookupExpressionPage));
            this.labelSchluesselL = new System.Windows.Forms.Label();
            this.cmbSourceKeyColumn = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat2();
            this.panelQuelle = new System.Windows.Forms.Panel();
            this.horizontalRuleQuelle = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.panelSchluesselvergleich = new System.Windows.Forms.Panel();
            this.label6 = new System.Windows.Forms.Label();
            this.cmbMatchType = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panelQuelleLinks = new System.Windows.Forms.Panel();
            this.uiLabelQuelltabelle = new BriveVik.Common.Controls.UIElements.TypeDescriptionLabel();
            this.labelQuelltabelle = new System.Windows.Forms.Label();
            this.panelQuelleRechts = new System.Windows.Forms.Panel();
            this.labelReferenztabelle = new System.Windows.Forms.Label();
            this.cmbForeignTable = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxTree();
            this.cmbForeignKeyColumn = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat2();
            this.labelSchluesselR = new System.Windows.Forms.Label();
            this.cmbAggregation = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
            this.cmbForeignValueColumn = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat2();
            this.label4 = new System.Windows.Forms.Label();
            this.lblAggregation = new System.Windows.Forms.Label();
            this.panelErgebnis = new System.Windows.Forms.Panel();
            this.horizontalRuleErgebnis = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.txtCaption = new System.Windows.Forms.TextBox();
            this.labelCaption = new System.Windows.Forms.Label();
            this.panelQuelle.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.panelSchluesselvergleich.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panelQuelleLinks.SuspendLayout();
            this.panelQuelleRechts.SuspendLayout();
            this.panelErgebnis.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelSchluesselL
            // 
            resources.ApplyResources(this.labelSchluesselL, "labelSchluesselL");
            this.labelSchluesselL.Name = "labelSchluesselL";
            // 
            // cmbSourceKeyColumn
            // 
            resources.ApplyResources(this.cmbSourceKeyColumn, "cmbSourceKeyColumn");
            this.cmbSourceKeyColumn.AutosizeDropDownWidth = false;
            this.cmbSourceKeyColumn.DefaultDropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.Right;
            this.cmbSourceKeyColumn.Name = "cmbSourceKeyColumn";
            this.cmbSourceKeyColumn.SelectedItemChanged += new System.EventHandler(this.cmbSourceKeyColumn_SelectedIndexChanged);
            // 
            // panelQuelle
            // 
            this.panelQuelle.Controls.Add(this.horizontalRuleQuelle);
            this.panelQuelle.Controls.Add(this.tableLayoutPanel2);
            this.panelQuelle.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.panelQuelle, "panelQuelle");
            this.panelQuelle.Name = "panelQuelle";
            // 
            // horizontalRuleQuelle
            // 
            resources.ApplyResources(this.horizontalRuleQuelle, "horizontalRuleQuelle");
            this.horizontalRuleQuelle.Name = "horizontalRuleQuelle";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.panelSchluesselvergleich, 1, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // panelSchluesselvergleich
            // 
            this.panelSchluesselvergleich.Controls.Add(this.label6);
            this.panelSchluesselvergleich.Controls.Add(this.cmbMatchType);
            resources.ApplyResources(this.panelSchluesselvergleich, "panelSchluesselvergleich");
            this.panelSchluesselvergleich.Name = "panelSchluesselvergleich";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // cmbMatchType
            // 
            resources.ApplyResources(this.cmbMatchType, "cmbMatchType");
            this.cmbMatchType.DisplayMember = "Value";
            this.cmbMatchType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMatchType.DropDownWidth = 160;
            this.cmbMatchType.FormattingEnabled = true;
            this.cmbMatchType.Name = "cmbMatchType";
            this.cmbMatchType.ValueMember = "Key";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.panelQuelleLinks, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panelQuelleRechts, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // panelQuelleLinks
            // 
            this.panelQuelleLinks.Controls.Add(this.uiLabelQuelltabelle);
            this.panelQuelleLinks.Controls.Add(this.labelQuelltabelle);
            this.panelQuelleLinks.Controls.Add(this.labelSchluesselL);
            this.panelQuelleLinks.Controls.Add(this.cmbSourceKeyColumn);
            resources.ApplyResources(this.panelQuelleLinks, "panelQuelleLinks");
            this.panelQuelleLinks.Name = "panelQuelleLinks";
            // 
            // uiLabelQuelltabelle
            // 
            resources.ApplyResources(this.uiLabelQuelltabelle, "uiLabelQuelltabelle");
            this.uiLabelQuelltabelle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.uiLabelQuelltabelle.Name = "uiLabelQuelltabelle";
            // 
            // labelQuelltabelle
            // 
            resources.ApplyResources(this.labelQuelltabelle, "labelQuelltabelle");
            this.labelQuelltabelle.Name = "labelQuelltabelle";
            // 
            // panelQuelleRechts
            // 
            this.panelQuelleRechts.Controls.Add(this.labelReferenztabelle);
            this.panelQuelleRechts.Controls.Add(this.cmbForeignTable);
            this.panelQuelleRechts.Controls.Add(this.cmbForeignKeyColumn);
            this.panelQuelleRechts.Controls.Add(this.labelSchluesselR);
            resources.ApplyResources(this.panelQuelleRechts, "panelQuelleRechts");
            this.panelQuelleRechts.Name = "panelQuelleRechts";
            // 
            // labelReferenztabelle
            // 
            resources.ApplyResources(this.labelReferenztabelle, "labelReferenztabelle");
            this.labelReferenztabelle.Name = "labelReferenztabelle";
            // 
            // cmbForeignTable
            // 
            resources.ApplyResources(this.cmbForeignTable, "cmbForeignTable");
            this.cmbForeignTable.AutosizeDropDownWidth = false;
            this.cmbForeignTable.DefaultDropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.Right;
            this.cmbForeignTable.Name = "cmbForeignTable";
            this.cmbForeignTable.SelectedItemChanged += new System.EventHandler(this.cmbForeignTable_SelectedIndexChanged);
            // 
            // cmbForeignKeyColumn
            // 
            resources.ApplyResources(this.cmbForeignKeyColumn, "cmbForeignKeyColumn");
            this.cmbForeignKeyColumn.AutosizeDropDownWidth = false;
            this.cmbForeignKeyColumn.DefaultDropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.Right;
            this.cmbForeignKeyColumn.Name = "cmbForeignKeyColumn";
            this.cmbForeignKeyColumn.SelectedItemChanged += new System.EventHandler(this.cmbForeignKeyColumn_SelectedIndexChanged);
            // 
            // labelSchluesselR
            // 
            resources.ApplyResources(this.labelSchluesselR, "labelSchluesselR");
            this.labelSchluesselR.Name = "labelSchluesselR";
            // 
            // cmbAggregation
            // 
            resources.ApplyResources(this.cmbAggregation, "cmbAggregation");
            this.cmbAggregation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAggregation.DropDownWidth = 160;
            this.cmbAggregation.FormattingEnabled = true;
            this.cmbAggregation.Name = "cmbAggregation";
            this.cmbAggregation.SelectedIndexChanged += new System.EventHandler(this.cmbAggregation_SelectedIndexChanged);
            // 
            // cmbForeignValueColumn
            // 
            resources.ApplyResources(this.cmbForeignValueColumn, "cmbForeignValueColumn");
            this.cmbForeignValueColumn.AutosizeDropDownWidth = false;
            this.cmbForeignValueColumn.DefaultDropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.Right;
            this.cmbForeignValueColumn.Name = "cmbForeignValueColumn";
            this.cmbForeignValueColumn.SelectedItemChanged += new System.EventHandler(this.cmbForeignValueColumn_SelectedIndexChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // lblAggregation
            // 
            resources.ApplyResources(this.lblAggregation, "lblAggregation");
            this.lblAggregation.Name = "lblAggregation";
            // 
            // panelErgebnis
            // 
            this.panelErgebnis.Controls.Add(this.horizontalRuleErgebnis);
            this.panelErgebnis.Controls.Add(this.txtCaption);
            this.panelErgebnis.Controls.Add(this.labelCaption);
            this.panelErgebnis.Controls.Add(this.cmbAggregation);
            this.panelErgebnis.Controls.Add(this.label4);
            this.panelErgebnis.Controls.Add(this.cmbForeignValueColumn);
            this.panelErgebnis.Controls.Add(this.lblAggregation);
            resources.ApplyResources(this.panelErgebnis, "panelErgebnis");
            this.panelErgebnis.Name = "panelErgebnis";
            // 
            // horizontalRuleErgebnis
            // 
            resources.ApplyResources(this.horizontalRuleErgebnis, "horizontalRuleErgebnis");
            this.horizontalRuleErgebnis.Name = "horizontalRuleErgebnis";
            // 
            // txtCaption
            // 
            resources.ApplyResources(this.txtCaption, "txtCaption");
            this.txtCaption.Name = "txtCaption";
            // 
            // labelCaption
            // 
            resources.ApplyResources(this.labelCaption, "labelCaption");
            this.labelCaption.Name = "labelCaption";
            // 
            // LookupExpressionPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelErgebnis);
            this.Controls.Add(this.panelQuelle);
            this.Name = "LookupExpressionPage";
            this.PageActivating += new System.EventHandler(this.LookupExpressionPage_PageActivating);
            this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.LookupExpressionPage_FinishPressed);
            this.panelQuelle.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.panelSchluesselvergleich.ResumeLayout(false);
            this.panelSchluesselvergleich.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panelQuelleLinks.ResumeLayout(false);
            this.panelQuelleLinks.PerformLayout();
            this.panelQuelleRechts.ResumeLayout(false);
            this.panelQuelleRechts.PerformLayout();
            this.panelErgebnis.ResumeLayout(false);
            this.panelErgebnis.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelSchluesselL;
        private BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat2 cmbSourceKeyColumn;
        private System.Windows.Forms.Panel panelQuelle;
        private System.Windows.Forms.Label label4;
        private BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat2 cmbForeignKeyColumn;
        private System.Windows.Forms.Label labelSchluesselR;
        private BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxTree cmbForeignTable;
        private System.Windows.Forms.Label labelReferenztabelle;
        private BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat2 cmbForeignValueColumn;
        private System.Windows.Forms.Panel panelErgebnis;
        private System.Windows.Forms.TextBox txtCaption;
        private System.Windows.Forms.Label labelCaption;
        private System.Windows.Forms.Label lblAggregation;
        private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbAggregation;
        private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbMatchType;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panelQuelleLinks;
        private System.Windows.Forms.Panel panelQuelleRechts;
        private BriveVik.Common.Controls.UIElements.TypeDescriptionLabel uiLabelQuelltabelle;
        private System.Windows.Forms.Label labelQuelltabelle;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Panel panelSchluesselvergleich;
        private BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRuleErgebnis;
        private BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRuleQuelle;

    }
}
