/*
 * Wizard page that edits one Relation: a left and right source table, a key column on each, a join
 * mode and an index type. Host and Relation must be set before the page activates. Activation
 * fills the table combos, then the column combos from the selected tables, then loads the mode and
 * index type from the relation. Each selection change re-runs ValidatePage, which sets CanFinish,
 * retitles the join radio buttons with the table captions and toggles the index combo.
 * FinishPressed copies the choices into the Relation and normalizes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common.Indexing;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Common.Views;

namespace BriveVik.Data.Common.Views.Editors
{
    public partial class PageEditRelation : BriveVik.Common.Controls.Wizard.WizardPage, IRelationEditor
    {
        public PageEditRelation()
            : base()
        {
            InitializeComponent();
            this.Descriptor = BriveVik.Common.UIElements.UITypeDescriptor.Default;
            // The designer texts are kept as format templates because ValidatePage overwrites
            // radioLeft.Text and radioRight.Text on every call, and formatting already formatted
            // text would have no placeholders left.
            this.RadioTextLeft = this.radioLeft.Text;
            this.RadioTextRight = this.radioRight.Text;
        }

        private string RadioTextLeft { get; set; }
        private string RadioTextRight { get; set; }

        public BriveVik.Common.UIElements.UITypeDescriptor Descriptor { get; set; }

        public IViewEditorHost Host { get; set; }
        public Relation Relation { get; set; }
        /// <summary>
        /// True when the relation is being created; only then can tables be picked, key column
        /// picks be written at once, and Left and Right be set on Finish.
        /// </summary>
        public bool New { get; set; }

        private void PageEditRelation_PageActivating(object sender, EventArgs e)
        {
            // The caller must assign both before the page is shown.
            if (this.Host == null || this.Relation == null) { throw new InvalidOperationException(); }
            this.cmbLeftColumn.Descriptor = this.Descriptor;
            // The table combos get the wrapping descriptor so that SourceItem entries are
            // described by their data source. Descriptors are set before filling so items display
            // through them.
            this.cmbLeftTable.Descriptor = new SourceItemDescriptor(this.Descriptor);
            this.cmbRightColumn.Descriptor = this.Descriptor;
            this.cmbRightTable.Descriptor = new SourceItemDescriptor(this.Descriptor);
            // Tables are filled first because FillColumns reads the selected item of each table
            // combo.
            this.FillTables();
            this.FillColumns();
            this.Mode = this.Relation.Type;
            // When the comparer is forced, both sides use LTKeyComparerIndex and the user cannot
            // switch the index type. Combo index 1 stands for LTKeyComparerIndex and index 0 for
            // no index type.
            if (JoinedDataSource.ForceLTKeyComparer(this.cmbLeftColumn.SelectedItem as Column, this.cmbRightColumn.SelectedItem as Column, this.Relation.LeftIndexType, this.Relation.RightIndexType))
            {
                this.Relation.LeftIndexType = typeof(LTKeyComparerIndex);
                this.Relation.RightIndexType = this.Relation.LeftIndexType;
                this.cmbIndexType.Enabled = false;
            }
            else { this.cmbIndexType.Enabled = true; }
            this.cmbIndexType.SelectedIndex = (this.Relation.LeftIndexType == typeof(LTKeyComparerIndex)) ? (1) : (0);
            // Runs without messages and also recomputes cmbIndexType.Enabled from the column data
            // types.
            this.ValidatePage(false);
        }

        /// <summary>
        /// A side that is already set is locked to a one-item list holding that table, and an unset
        /// side offers the host's selected source items. Both combos are editable only for a new
        /// relation.
        /// </summary>
        private void FillTables()
        {
            if (this.Relation.Left != null)
            {
                this.cmbLeftTable.DataSource = new object[] { this.Relation.Left };
                this.cmbLeftTable.SelectedItem = this.Relation.Left;
            }
            else { this.cmbLeftTable.DataSource = this.Host.SelectedSourceItems; }
            if (this.Relation.Right != null)
            {
                this.cmbRightTable.DataSource = new object[] { this.Relation.Right };
                this.cmbRightTable.SelectedItem = this.Relation.Right;
            }
            else { this.cmbRightTable.DataSource = this.Host.SelectedSourceItems; }
            this.cmbLeftTable.Enabled = this.New;
            this.cmbRightTable.Enabled = this.New;
        }

        /// <summary>
        /// Lists the non-hidden columns of each selected table and preselects the one whose name
        /// equals the relation's key column name, or nothing when no name matches. A side with no
        /// table gets no column list.
        /// </summary>
        private void FillColumns()
        {
            if (this.cmbLeftTable.SelectedItem != null)
            {
                this.cmbLeftColumn.DataSource =
                    ((SourceItem)this.cmbLeftTable.SelectedItem).GetDataSource().ToIDataSource().Columns.ColumnsNotHidden;
                this.cmbLeftColumn.SelectedItem =
                    ((SourceItem)this.cmbLeftTable.SelectedItem).GetDataSource().ToIDataSource().Columns.ColumnsNotHidden.Where(
                    col => col.Name == this.Relation.LeftKeyColumnName).FirstOrDefault();
            }
            else { this.cmbLeftColumn.DataSource = null; }
            if (this.cmbRightTable.SelectedItem != null)
            {
                this.cmbRightColumn.DataSource =
                    ((SourceItem)this.cmbRightTable.SelectedItem).GetDataSource().ToIDataSource().Columns.ColumnsNotHidden;
                this.cmbRightColumn.SelectedItem =
                    ((SourceItem)this.cmbRightTable.SelectedItem).GetDataSource().ToIDataSource().Columns.ColumnsNotHidden.Where(
                    col => col.Name == this.Relation.RightKeyColumnName).FirstOrDefault();
            }
            else { this.cmbRightColumn.DataSource = null; }
        }

        /// <summary>
        /// Reading maps the checked radio button to a JoinMode and gives FullPreserving when
        /// neither left nor right is checked. Setting unchecks the other two buttons first, and
        /// FullPreserving or any unlisted value checks radioFull.
        /// </summary>
        public JoinMode Mode
        {
            get
            {
                if (this.radioLeft.Checked) { return JoinMode.LeftPreserving; }
                else if (this.radioRight.Checked) {  return JoinMode.RightPreserving; }
                else { return JoinMode.FullPreserving; }
            }
            set
            {
                switch (value)
                {
                    case JoinMode.LeftPreserving:
                        this.radioFull.Checked = false;
                        this.radioRight.Checked = false;
                        this.radioLeft.Checked = true;
                        break;
                    case JoinMode.RightPreserving:
                        this.radioFull.Checked = false;
                        this.radioLeft.Checked = false;
                        this.radioRight.Checked = true;
                        break;
                    default:
                        this.radioLeft.Checked = false;
                        this.radioRight.Checked = false;
                        this.radioFull.Checked = true;
                        break;
                }
            }
        }

        public override bool ValidatePage(bool MessageAllowed)
        {
            // Finishing needs a column on each side and two different table objects; for example,
            // picking the same table on both sides gives false.
            this.CanFinish =
                this.cmbLeftColumn.SelectedItem != null &&
                this.cmbRightColumn.SelectedItem != null &&
                this.cmbLeftTable.SelectedItem != this.cmbRightTable.SelectedItem;
            // These fallback captions are kept when a side has no table or its caption is longer
            // than 40 characters.
            string caption1 = "Linker Tabellenname", caption2 = "Rechter Tabellenname";
            if (this.cmbLeftTable.SelectedItem != null)
            {
                string cap = this.cmbLeftTable.Descriptor.GetTypeDescription(
                    this.cmbLeftTable.SelectedItem, null, default(BriveVik.Drawing.Size), false).Caption;
                if (cap.Length <= 40) { caption1 = cap; }
            };
            if (this.cmbRightTable.SelectedItem != null)
            {
                string cap = this.cmbRightTable.Descriptor.GetTypeDescription(
                    this.cmbRightTable.SelectedItem, null, default(BriveVik.Drawing.Size), false).Caption;
                if (cap.Length <= 40) { caption2 = cap; }
            };
            // The saved templates receive the left caption as argument 0 and the right caption as
            // argument 1.
            this.radioLeft.Text = string.Format(this.RadioTextLeft, caption1, caption2);
            this.radioRight.Text = string.Format(this.RadioTextRight, caption1, caption2);
            this.cmbIndexType.Enabled = !IndexTypeComboDisabled(
                this.cmbLeftColumn.SelectedItem as Column, this.cmbRightColumn.SelectedItem as Column);
            // Because of short-circuit evaluation, the base validation runs only when this page's
            // own checks pass.
            return this.CanFinish && base.ValidatePage(MessageAllowed);
        }

        private void PageEditRelation_FinishPressed(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Messages are allowed here, and a false CanFinish cancels the finish and leaves the
            // Relation untouched.
            this.ValidatePage(true);
            if (!this.CanFinish) { e.Cancel = true; return; }
            // Tables are written back only for a new relation, since existing sides are locked in
            // FillTables.
            if (this.New)
            {
                this.Relation.Left = (SourceItem)this.cmbLeftTable.SelectedItem;
                this.Relation.Right = (SourceItem)this.cmbRightTable.SelectedItem;
            }
            // A true CanFinish means both column combos have a selection, so these casts see
            // non-null items.
            if (((Column)this.cmbLeftColumn.SelectedItem).Name != this.Relation.LeftKeyColumnName)
            {
                this.Relation.LeftKeyColumnName = ((Column)this.cmbLeftColumn.SelectedItem).Name;
            }
            if (((Column)this.cmbRightColumn.SelectedItem).Name != this.Relation.RightKeyColumnName)
            {
                this.Relation.RightKeyColumnName = ((Column)this.cmbRightColumn.SelectedItem).Name;
            }
            this.Relation.Type = this.Mode;
            // A forced comparer overrides the user's choice by selecting index 1 before the index
            // is mapped.
            if (JoinedDataSource.ForceLTKeyComparer(this.cmbLeftColumn.SelectedItem as Column, this.cmbRightColumn.SelectedItem as Column, this.Relation.LeftIndexType, this.Relation.RightIndexType))
            {
                this.cmbIndexType.SelectedIndex = 1;
            }
            // Both sides always get the same index type.
            this.Relation.LeftIndexType = (this.cmbIndexType.SelectedIndex == 1) ? typeof(LTKeyComparerIndex) : null;
            this.Relation.RightIndexType = this.Relation.LeftIndexType;
            this.Relation.Normalize();
        }

        /// <summary>
        /// Disabled when either column is missing, the left column is typed object, or the two
        /// types differ. For example, int with int enables the combo, while int with string or
        /// object with object disables it.
        /// </summary>
        private bool IndexTypeComboDisabled(Column cLeft, Column cRight)
        {
            if (cLeft == null || cRight == null) { return true; }
            return cLeft.DataType == typeof(object) || cLeft.DataType != cRight.DataType;
        }

        /// <summary>
        /// This handler is also wired to cmbRightTable, so a change on either side refills both
        /// column lists before revalidating.
        /// </summary>
        private void cmbLeftTable_SelectedItemChanged(object sender, EventArgs e)
        {
            this.FillColumns();
            this.ValidatePage(false);
        }

        private void cmbLeftColumn_SelectedItemChanged(object sender, EventArgs e)
        {
            // For an existing relation, key names change only on Finish.
            if (this.New & this.cmbLeftColumn.SelectedItem != null)
            {
                this.Relation.LeftKeyColumnName = ((Column)this.cmbLeftColumn.SelectedItem).Name;
            }
            this.ValidatePage(false);
        }

        private void cmbRightColumn_SelectedItemChanged(object sender, EventArgs e)
        {
            if (this.New & this.cmbRightColumn.SelectedItem != null)
            {
                this.Relation.RightKeyColumnName = ((Column)this.cmbRightColumn.SelectedItem).Name;
            }
            this.ValidatePage(false);
        }

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null) { this.components.Dispose(); }
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Wires both table combos to cmbLeftTable_SelectedItemChanged, the column combos to their
        /// own handlers, and the page's PageActivating and FinishPressed events. Back and Next are
        /// hidden and radioFull starts checked.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageEditRelation));
            label1 = new System.Windows.Forms.Label();
            cmbLeftTable = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat2();
            cmbRightTable = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat2();
            label2 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            cmbLeftColumn = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat2();
            cmbRightColumn = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat2();
            panel1 = new System.Windows.Forms.Panel();
            cmbIndexType = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
            label5 = new System.Windows.Forms.Label();
            radioRight = new System.Windows.Forms.RadioButton();
            radioLeft = new System.Windows.Forms.RadioButton();
            radioFull = new System.Windows.Forms.RadioButton();
            panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // cmbLeftTable
            // 
            resources.ApplyResources(cmbLeftTable, "cmbLeftTable");
            this.cmbLeftTable.AutosizeDropDownWidth = false;
            this.cmbLeftTable.DefaultDropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.Right;
            this.cmbLeftTable.DropDownControl = null;
            this.cmbLeftTable.Name = "cmbLeftTable";
            this.cmbLeftTable.SelectedItemChanged += new System.EventHandler(this.cmbLeftTable_SelectedItemChanged);
            // 
            // cmbRightTable
            // 
            resources.ApplyResources(cmbRightTable, "cmbRightTable");
            this.cmbRightTable.AutosizeDropDownWidth = false;
            this.cmbRightTable.DefaultDropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.Right;
            this.cmbRightTable.DropDownControl = null;
            this.cmbRightTable.Name = "cmbRightTable";
            this.cmbRightTable.SelectedItemChanged += new System.EventHandler(this.cmbLeftTable_SelectedItemChanged);
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            // 
            // cmbLeftColumn
            // 
            resources.ApplyResources(cmbLeftColumn, "cmbLeftColumn");
            this.cmbLeftColumn.AutosizeDropDownWidth = false;
            this.cmbLeftColumn.DefaultDropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.Right;
            this.cmbLeftColumn.DropDownControl = null;
            this.cmbLeftColumn.Name = "cmbLeftColumn";
            this.cmbLeftColumn.SelectedItemChanged += new System.EventHandler(this.cmbLeftColumn_SelectedItemChanged);
            // 
            // cmbRightColumn
            // 
            resources.ApplyResources(cmbRightColumn, "cmbRightColumn");
            this.cmbRightColumn.AutosizeDropDownWidth = false;
            this.cmbRightColumn.DefaultDropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.Right;
            this.cmbRightColumn.DropDownControl = null;
            this.cmbRightColumn.Name = "cmbRightColumn";
            this.cmbRightColumn.SelectedItemChanged += new System.EventHandler(this.cmbRightColumn_SelectedItemChanged);
            // 
            // panel1
            // 
            resources.ApplyResources(panel1, "panel1");
            panel1.Controls.Add(cmbIndexType);
            panel1.Controls.Add(label5);
            panel1.Controls.Add(radioRight);
            panel1.Controls.Add(radioLeft);
            panel1.Controls.Add(radioFull);
            panel1.Name = "panel1";
            // 
            // cmbIndexType
            // 
            resources.ApplyResources(cmbIndexType, "cmbIndexType");
            cmbIndexType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cmbIndexType.FormattingEnabled = true;
            cmbIndexType.Items.AddRange(new object[] { resources.GetString("cmbIndexType.Items"), resources.GetString("cmbIndexType.Items1") });
            cmbIndexType.Name = "cmbIndexType";
            // 
            // label5
            // 
            resources.ApplyResources(label5, "label5");
            label5.Name = "label5";
            // 
            // radioRight
            // 
            radioRight.AutoEllipsis = true;
            resources.ApplyResources(radioRight, "radioRight");
            radioRight.Name = "radioRight";
            radioRight.UseVisualStyleBackColor = true;
            // 
            // radioLeft
            // 
            radioLeft.AutoEllipsis = true;
            resources.ApplyResources(radioLeft, "radioLeft");
            radioLeft.Name = "radioLeft";
            radioLeft.UseVisualStyleBackColor = true;
            // 
            // radioFull
            // 
            radioFull.AutoEllipsis = true;
            resources.ApplyResources(radioFull, "radioFull");
            radioFull.Checked = true;
            radioFull.Name = "radioFull";
            radioFull.TabStop = true;
            radioFull.UseVisualStyleBackColor = true;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(panel1);
            this.Controls.Add(cmbRightColumn);
            this.Controls.Add(cmbLeftColumn);
            this.Controls.Add(label4);
            this.Controls.Add(label3);
            this.Controls.Add(cmbRightTable);
            this.Controls.Add(label2);
            this.Controls.Add(cmbLeftTable);
            this.Controls.Add(label1);
            this.Name = "PageEditRelation";
            this.ShowBack = false;
            this.ShowNext = false;
            this.PageActivating += new System.EventHandler(this.PageEditRelation_PageActivating);
            this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.PageEditRelation_FinishPressed);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        private System.Windows.Forms.Label label1;
        private BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat2 cmbLeftTable;
        private BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat2 cmbRightTable;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat2 cmbLeftColumn;
        private BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat2 cmbRightColumn;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RadioButton radioRight;
        private System.Windows.Forms.RadioButton radioLeft;
        private System.Windows.Forms.RadioButton radioFull;
        private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbIndexType;
        private System.Windows.Forms.Label label5;

        #endregion
    }
}
