/*
 * A wizard page where the user picks a source table, a target table and a source column to match
 * on, with match statistics shown for the current choice. On first activation it raises
 * QuerySourceTables and QueryTargetTables to collect candidate tables and fills both table combo
 * boxes. Selecting a source table refills the column list and preselects a best key column through
 * MatchCalculatorHelper. Each change of table or column starts a 200 ms timer whose tick runs the
 * statistics calculation, so changes made before the tick share one calculation. A small combo box
 * subclass at the end lists property descriptors with an icon for their type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Common.UIElements;
using BriveVik.Common.Utilities;
using BriveVik.Data;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Matching.MatchCalculator;
using BriveVik.Data.List;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Data.Matching
{
    public class PageChooseMatchingTable : WizardPage
    {
        /// <summary>
        /// Set on the first PageActivating so the tables are filled only once; the
        /// SourceKeyColumnName setter forces this step when the page has not been shown yet.
        /// </summary>
        private bool m_PageActivated;
        protected object m_SourceTable;
        protected object m_TargetTable;
        /// <summary>
        /// Taken from the target data source's primary key whenever TargetTable is set, and passed
        /// on to matchStatistik1.
        /// </summary>
        protected string m_TargetKeyColumnName;

        /// <summary>
        /// Above zero while the matching selection handler runs, so a nested SelectedItemChanged
        /// returns at once. Such a nested event can come from the setter writing the value back
        /// into the same combo box.
        /// </summary>
        private int m_nIgnoreSourceTablesChanged;
        private int m_nIgnoreTargetTablesChanged;

        /// <summary>
        /// Pairs a caption with a table object; both lookups compare tables by reference, not by
        /// equality.
        /// </summary>
        private sealed class TableComboBoxItem
        {
            private string m_Caption;
            private object m_Table;

            internal TableComboBoxItem(string caption, object table)
            {
                m_Caption = caption;
                m_Table = table;
            }

            public string Caption
            {
                get
                {
                    return m_Caption;
                }
                set
                {
                    m_Caption = value;
                }
            }

            public object Table
            {
                get
                {
                    return m_Table;
                }
                set
                {
                    m_Table = value;
                }
            }

            public static TableComboBoxItem FindTableComboBoxItem(ComboBox box, object table)
            {
                foreach (TableComboBoxItem item in box.Items)
                {
                    if (item.Table == table)
                    {
                        return item;
                    }
                }
                return null;
            }

            /// <summary>
            /// Returns the zero-based position of the first item holding the same table reference,
            /// or -1. Example: items holding A, B, C and table B give indexes 0 then 1, so the
            /// result is 1.
            /// </summary>
            public static int GetTableItemIndex(ComboBox box, object table)
            {
                int nIndex = -1;

                foreach (TableComboBoxItem item in box.Items)
                {
                    nIndex++;

                    if (item.Table == table)
                    {
                        return nIndex;
                    }
                }

                return -1;
            }
        }

        public PageChooseMatchingTable()
        {
            InitializeComponent();
            // The static descriptor is read here, so it must be set before a page is constructed
            // to affect that page.
            cbSourceTables.Descriptor = DefaultTableUIDescriptor;
            cbTargetTables.Descriptor = DefaultTableUIDescriptor;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public static UITypeDescriptor DefaultTableUIDescriptor
        {
            get;
            set;
        }

        public event EventHandler ShowMatchDetails;

        /// <summary>
        /// True only while at least one handler is subscribed; activation uses it to enable or
        /// disable the details button.
        /// </summary>
        public bool CanShowMatchDetails
        {
            get
            {
                return ShowMatchDetails != null;
            }
        }

        private void btnShowMatchDetails_Click(object sender, EventArgs e)
        {
            if (ShowMatchDetails != null)
                ShowMatchDetails(sender, e);
        }

        private void PageChooseMatchingTable_PageActivating(object sender, EventArgs e)
        {
            // Later activations return here, so going back and forth in the wizard does not refill
            // the lists or reset the user's selections.
            if (m_PageActivated)
                return;

            m_PageActivated = true;

            btnShowMatchDetails.Enabled = CanShowMatchDetails;

            // Filling a combo box can fire its selection handler, which sets SourceTable or
            // TargetTable, loads columns and starts the match timer.
            FillSourceTables();
            FillTargetTables();
        }

        private void cbMatchColumn_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Hands the chosen column name to the statistics control and schedules a recalculation
            // rather than running it at once.
            matchStatistik1.SourceKeyColumnName = ((PropertyDescriptor)cbMatchColumn.SelectedItem).Name;
            StartMatchTimer();
        }

        protected virtual MatchStatistik CreateMatchStatistik()
        {
            return new MatchStatistik();
        }

        /// <summary>
        /// Collects the names of the columns now offered, lets the helper choose among only those
        /// names, then selects the matching item. If no name matches, the selection stays as it
        /// was. A new selection raises SelectedIndexChanged, which updates the statistics and
        /// starts the timer.
        /// </summary>
        protected void CalcBestKeyColumn()
        {
            List<string> columnNames = new List<string>();
            foreach (PropertyDescriptor pd in cbMatchColumn.Items)
            {
                columnNames.Add(pd.Name);
            }

            string columnName =
                MatchCalculatorHelper.CalcBestKeyColumn(m_SourceTable, m_TargetTable, null,
                _cn => columnNames.Contains(_cn), null);

            for (int index = 0; index < cbMatchColumn.Items.Count; index++)
            {
                PropertyDescriptor pd = cbMatchColumn.Items[index] as PropertyDescriptor;
                if ((pd != null ? pd.Name : null) == columnName)
                    cbMatchColumn.SelectedIndex = index;
            }
        }

        public event QueryTablesEventHandler QuerySourceTables;
        public event QueryTablesEventHandler QueryTargetTables;

        /// <summary>
        /// Handlers of QuerySourceTables or QueryTargetTables add candidate tables to Tables; the
        /// page filters the list afterwards.
        /// </summary>
        public sealed class QueryTablesEventArgs : EventArgs
        {
            private List<object> m_Tables = new List<object>();

            public List<object> Tables
            {
                get
                {
                    return m_Tables;
                }
            }
        }

        public delegate void QueryTablesEventHandler(object sender, QueryTablesEventArgs e);

        /// <summary>
        /// An iterator, so the body runs again, and raises QuerySourceTables again, each time the
        /// result is enumerated. FillSourceTables enumerates it several times.
        /// </summary>
        private IEnumerable<object> AvailableSourceTables
        {
            get
            {
                var args = new QueryTablesEventArgs();

                if (QuerySourceTables != null)
                    QuerySourceTables(this, args);

                // If a table with the same Name as the current source is offered, it is replaced
                // by the current SourceTable instance and moved to the end. Selection, which
                // compares by reference, can then find the object already in use.
                var st = SourceTable as ILTComponent;
                if (st != null)
                {
                    var tbl = args.Tables.Where(tbl1 => tbl1 is ILTComponent && ((ILTComponent)tbl1).Name == st.Name)
                        .FirstOrDefault();
                    if (tbl != null)
                    {
                        args.Tables.Remove(tbl);
                        args.Tables.Add(SourceTable);
                    }
                }

                // Counts tables before the typed-list filter below; FillSourceTables sets Enabled
                // again from the filtered count.
                if (args.Tables.Count > 1)
                    cbSourceTables.Enabled = true;
                else
                    cbSourceTables.Enabled = false;

                foreach (object table in args.Tables)
                {
                    // Tables with no typed list have no columns to match, so they are not offered.
                    ITypedList tl = ListHelper.GetTypedList(table);
                    if (tl == null)
                        continue;

                    yield return table;
                }
            }
        }

        protected void FillSourceTables()
        {
            var items = AvailableSourceTables;

            cbSourceTables.DataSource = items;
            cbSourceTables.Enabled = items.Count() > 1;

            // Keeps the current source table when one is set; otherwise the first offered table is
            // selected, and an empty list leaves nothing selected.
            if (SourceTable != null && cbSourceTables.SelectedItem == null)
                cbSourceTables.SelectedItem = SourceTable;

            if (cbSourceTables.SelectedItem == null && items.Count() > 0)
                cbSourceTables.SelectedItem = items.First();
        }

        private IEnumerable<object> AvailableTargetTables
        {
            get
            {
                var args = new QueryTablesEventArgs();

                if (QueryTargetTables != null)
                    QueryTargetTables(this, args);

                // The current target is offered even when no handler supplies it, provided it
                // passes the primary-key filter below.
                if (TargetTable != null && !args.Tables.Contains(TargetTable))
                    args.Tables.Add(TargetTable);

                foreach (object table in args.Tables)
                {
                    ITypedList tl = ListHelper.GetTypedList(table);
                    // Only tables with a primary key are offered, the same rule under which the
                    // TargetTable setter throws.
                    if (tl == null || !tl.ToDataSource().HasPrimaryKey())
                        continue;

                    yield return table;
                }
            }
        }

        protected void FillTargetTables()
        {
            var items = AvailableTargetTables;

            cbTargetTables.DataSource = items;
            cbTargetTables.Enabled = items.Count() > 1;

            // Selects the current target, or nothing when TargetTable is still null.
            cbTargetTables.SelectedItem = TargetTable;
        }

        public void FillSourceColumns()
        {
            object srcTable = null;

            if (cbSourceTables.SelectedItem != null)
            {
                srcTable = cbSourceTables.SelectedItem;
            }

            // The column list is cleared before the null check, so having no source table leaves
            // the list empty.
            cbMatchColumn.Items.Clear();

            if (srcTable == null)
                return;

            var cols = ListHelper.GetListColumns(srcTable);
            foreach (ProxyPropertyDescriptor pd in cols)
            {
                if (pd.Hidden)
                    continue;

                Type t = pd.PropertyType;
                // Only visible columns whose type is object or passes MatchType against
                // IConvertible are offered as match columns.
                if (t == typeof(object) || t.MatchType(typeof(IConvertible)))
                {
                    cbMatchColumn.Items.Add(pd);
                }
            }

            // Runs after the list is rebuilt, so the best-column choice sees exactly the columns
            // just added.
            CalcBestKeyColumn();
        }

        /// <summary>
        /// Selects the first data source item whose typed list is the same reference as value; with
        /// no match, or a data source that is not enumerable after the first check, the selection
        /// is cleared or left alone respectively.
        /// </summary>
        private void SelectTable(TypeDescriptionComboBoxTree tree, object value)
        {
            IEnumerable ie = tree.DataSource as IEnumerable;
            if (ie == null)
                return;

            foreach (object item in ie)
            {
                ITypedList source = ListHelper.GetTypedList(item);
                if (source == value)
                {
                    tree.SelectedItem = item;
                    return;
                }
            }

            tree.SelectedItem = null;
        }

        public object SourceTable
        {
            get
            {
                return m_SourceTable;
            }
            set
            {
                // Null and the current value are ignored, so the source can never be reset to null
                // through this setter.
                if (value == m_SourceTable || value == null)
                    return;

                ITypedList source = ListHelper.GetTypedList(value);

                m_SourceTable = value;

                // The field is set before the combo box is updated, so a nested selection event
                // sees the new value and the ignore counter stops it.
                cbSourceTables.SelectedItem = value;

                matchStatistik1.SourceTable = value;
                OnSourceTableChanged();
            }
        }

        public string SourceKeyColumnName
        {
            get
            {
                PropertyDescriptor pd = (PropertyDescriptor)cbMatchColumn.SelectedItem;
                if (pd != null)
                    return pd.Name;
                return null;
            }
            set
            {
                // Activation fills the tables and, through the source selection, the columns;
                // without it the loop below would search an empty list.
                if (!m_PageActivated)
                    PageChooseMatchingTable_PageActivating(null, EventArgs.Empty);

                // If no column has the given name, the current selection is kept.
                foreach (PropertyDescriptor item in cbMatchColumn.Items)
                {
                    if (item.Name == value)
                        cbMatchColumn.SelectedItem = item;
                }
            }
        }

        protected virtual void OnSourceTableChanged()
        {
        }

        public object TargetTable
        {
            get
            {
                return m_TargetTable;
            }
            set
            {
                if (m_TargetTable == value || value == null)
                    return;

                IDataSource dataSource = value.ToDataSource();

                // A target table needs a primary key, because its key column is what matching
                // relates source values to.
                if (!dataSource.HasPrimaryKey())
                {
                    throw new ArgumentException("130620131250");
                }

                m_TargetTable = value;
                // Goes through the property so the key column name also reaches matchStatistik1.
                TargetKeyColumnName = dataSource.GetKeyColumnName();

                cbTargetTables.SelectedItem = value;

                matchStatistik1.TargetTable = value;
                OnTargetTableChanged();
            }
        }

        public string TargetKeyColumnName
        {
            get
            {
                return m_TargetKeyColumnName;
            }
            set
            {
                m_TargetKeyColumnName = value;
                matchStatistik1.TargetKeyColumnName = value;
            }
        }

        /// <summary>
        /// Shown in a read-only text box; only code sets this text.
        /// </summary>
        public string TargetTableParentCaption
        {
            get
            {
                return tbMap.Text;
            }
            set
            {
                tbMap.Text = value;
            }
        }

        private void cbSourceTables_SelectedItemChanged(object sender, EventArgs e)
        {
            if (m_nIgnoreSourceTablesChanged > 0)
                return;

            m_nIgnoreSourceTablesChanged++;

            try
            {
                // Clearing the field first stops the setter's equality check from returning early,
                // so reselecting a table still updates the statistics and reloads the columns.
                m_SourceTable = null;

                if (cbSourceTables.SelectedItem != null)
                {
                    // The setter runs before FillSourceColumns, so the best-key calculation works
                    // with the newly selected table.
                    SourceTable = cbSourceTables.SelectedItem;
                    FillSourceColumns();
                    StartMatchTimer();
                }
            }
            finally
            {
                m_nIgnoreSourceTablesChanged--;
            }
        }

        private void cbTargetTables_SelectedItemChanged(object sender, EventArgs e)
        {
            if (m_nIgnoreTargetTablesChanged > 0)
                return;

            m_nIgnoreTargetTablesChanged++;

            try
            {
                // Cleared so the setter's equality check passes; if the selection is empty, the
                // target stays null until a table is chosen.
                m_TargetTable = null;

                if (cbTargetTables.SelectedItem != null)
                {
                    TargetTable = cbTargetTables.SelectedItem;

                    StartMatchTimer();
                }
            }
            finally
            {
                m_nIgnoreTargetTablesChanged--;
            }
        }

        protected virtual void OnTargetTableChanged()
        {
        }

        /// <summary>
        /// Starting an already running timer does not queue a second tick, so rapid changes within
        /// the interval lead to one calculation.
        /// </summary>
        protected void StartMatchTimer()
        {
            matchTimer.Start();
        }

        private void matchTimer_Tick(object sender, EventArgs e)
        {
            // Stopped first so each start leads to one calculation, not one every 200 ms.
            matchTimer.Stop();

            matchStatistik1.CalcMatch();
        }

        /// <summary>
        /// Subscribers and table references are released only when the designer container exists,
        /// which InitializeComponent always creates.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                    QuerySourceTables = null;
                    QueryTargetTables = null;
                    ShowMatchDetails = null;

                    m_SourceTable = null;
                    m_TargetTable = null;
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageChooseMatchingTable));
            System.Drawing.StringFormat stringFormat1 = new System.Drawing.StringFormat();
            this.lblSourceTableCaption = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.horizontalRule1 = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.btnShowMatchDetails = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.lblTargetTableCaption = new System.Windows.Forms.Label();
            this.tbMap = new System.Windows.Forms.TextBox();
            this.cbSourceTables = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxTree();
            this.cbTargetTables = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxTree();
            this.matchStatistik1 = new MatchStatistik();
            this.cbMatchColumn = new PropertyDescriptorComboBox();
            this.matchTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lblSourceTableCaption
            // 
            resources.ApplyResources(this.lblSourceTableCaption, "lblSourceTableCaption");
            this.lblSourceTableCaption.Name = "lblSourceTableCaption";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // horizontalRule1
            // 
            resources.ApplyResources(this.horizontalRule1, "horizontalRule1");
            this.horizontalRule1.Name = "horizontalRule1";
            // 
            // btnShowMatchDetails
            // 
            resources.ApplyResources(this.btnShowMatchDetails, "btnShowMatchDetails");
            this.btnShowMatchDetails.Name = "btnShowMatchDetails";
            this.btnShowMatchDetails.UseVisualStyleBackColor = true;
            this.btnShowMatchDetails.Click += new System.EventHandler(this.btnShowMatchDetails_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // lblTargetTableCaption
            // 
            resources.ApplyResources(this.lblTargetTableCaption, "lblTargetTableCaption");
            this.lblTargetTableCaption.Name = "lblTargetTableCaption";
            // 
            // tbMap
            // 
            resources.ApplyResources(this.tbMap, "tbMap");
            this.tbMap.Name = "tbMap";
            this.tbMap.ReadOnly = true;
            // 
            // cbSourceTables
            // 
            this.cbSourceTables.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbSourceTables, "cbSourceTables");
            this.cbSourceTables.Name = "cbSourceTables";
            this.cbSourceTables.SelectedItemChanged += new System.EventHandler(this.cbSourceTables_SelectedItemChanged);
            // 
            // cbTargetTables
            // 
            this.cbTargetTables.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbTargetTables, "cbTargetTables");
            this.cbTargetTables.Name = "cbTargetTables";
            this.cbTargetTables.SelectedItemChanged += new System.EventHandler(this.cbTargetTables_SelectedItemChanged);
            // 
            // matchStatistik1
            // 
            resources.ApplyResources(this.matchStatistik1, "matchStatistik1");
            this.matchStatistik1.Name = "matchStatistik1";
            this.matchStatistik1.QuickTest = false;
            this.matchStatistik1.TargetKeyColumnName = null;
            this.matchStatistik1.ThreadedCalculation = false;
            this.matchStatistik1.VisualMode = true;
            // 
            // cbMatchColumn
            // 
            this.cbMatchColumn.AdditionalVerticalLines = ((System.Collections.Generic.List<int>)(resources.GetObject("cbMatchColumn.AdditionalVerticalLines")));
            this.cbMatchColumn.DisplayMember = "DisplayName";
            this.cbMatchColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMatchColumn.FormattingEnabled = true;
            resources.ApplyResources(this.cbMatchColumn, "cbMatchColumn");
            this.cbMatchColumn.Name = "cbMatchColumn";
            stringFormat1.Alignment = System.Drawing.StringAlignment.Near;
            stringFormat1.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            stringFormat1.LineAlignment = System.Drawing.StringAlignment.Center;
            stringFormat1.Trimming = System.Drawing.StringTrimming.Character;
            this.cbMatchColumn.StringFormat = stringFormat1;
            this.cbMatchColumn.SelectedIndexChanged += new System.EventHandler(this.cbMatchColumn_SelectedIndexChanged);
            // 
            // matchTimer
            // 
            this.matchTimer.Interval = 200;
            this.matchTimer.Tick += new System.EventHandler(this.matchTimer_Tick);
            // 
            // PageChooseMatchingTable
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbTargetTables);
            this.Controls.Add(this.tbMap);
            this.Controls.Add(this.lblTargetTableCaption);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.horizontalRule1);
            this.Controls.Add(this.btnShowMatchDetails);
            this.Controls.Add(this.matchStatistik1);
            this.Controls.Add(this.cbMatchColumn);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbSourceTables);
            this.Controls.Add(this.lblSourceTableCaption);
            this.MinimumSize = new System.Drawing.Size(463, 251);
            this.Name = "PageChooseMatchingTable";
            this.PageActivating += new System.EventHandler(this.PageChooseMatchingTable_PageActivating);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.Label lblSourceTableCaption;
        protected PropertyDescriptorComboBox cbMatchColumn;
        protected System.Windows.Forms.Label label2;
        protected BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRule1;
        protected System.Windows.Forms.Button btnShowMatchDetails;
        protected MatchStatistik matchStatistik1;
        protected System.Windows.Forms.Label label3;
        protected System.Windows.Forms.Label lblTargetTableCaption;
        protected System.Windows.Forms.TextBox tbMap;
        protected BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxTree cbSourceTables;
        protected BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxTree cbTargetTables;
        private System.Windows.Forms.Timer matchTimer;
    }

    /// <summary>
    /// Displays property descriptors by DisplayName, each with an icon for its property type.
    /// </summary>
    public class PropertyDescriptorComboBox : ImageComboBox
    {
        public PropertyDescriptorComboBox()
        {
            ImageRequested += SpaltenAuswahlComboBox_ImageRequested;
            DisplayMember = "DisplayName";
        }

        /// <summary>
        /// Items that are not property descriptors get no image; for the others the icon comes from
        /// the property type at the requested size, drawn against the box's back color.
        /// </summary>
        void SpaltenAuswahlComboBox_ImageRequested(object sender, object item, BriveVik.Drawing.Size preferredSize, out BriveVik.Drawing.IImage image)
        {
            image = null;

            PropertyDescriptor pd = item as PropertyDescriptor;
            if (pd == null)
                return;

            image = pd.PropertyType.ColumnTypeImage(new IconProviderArgs(preferredSize, BackColor.FromGDI(), WinformsFactory.Default), true);
        }
    }
}
