/*
 * A wizard page where the user picks a source table, a target table and the source column to match
 * on, and sees match statistics for that choice. On first activation it raises QuerySourceTables
 * and QueryTargetTables to collect candidate tables and fills both table combo boxes. Choosing a
 * source table rebuilds the column list and preselects the best key column through MatchingHelper.
 * Table and column choices are pushed into the MatchStatistik control, and each selection handler
 * starts a 200 ms timer whose tick runs one recalculation. Counters stop selection handlers from
 * re-entering themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common;
using BriveVik.Data.List;
using BriveVik.Common.ComponentModel;
using System.ComponentModel;
using BriveVik.Common.List;
using BriveVik.Common.UIElements;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Data.Interfaces;

namespace BriveVik.Data.Matching
{
    public class PageChooseMatchingTable : WizardPage
    {
        /// <summary>
        /// Makes sure the table lists are filled only once, either on the first PageActivating or
        /// when the SourceKeyColumnName setter forces activation.
        /// </summary>
        private bool m_PageActivated;

        private IContainer components;
        protected Label lblSourceTableCaption;
        protected PropertyDescriptorComboBox cbMatchColumn;
        protected Label label2;
        protected HorizontalRule horizontalRule1;
        protected Button btnShowMatchDetails;
        protected MatchStatistik matchStatistik1;
        protected Label label3;
        protected Label lblTargetTableCaption;
        protected TextBox tbMap;
        protected TypeDescriptionComboBoxTree cbSourceTables;
        protected TypeDescriptionComboBoxTree cbTargetTables;
        private Timer matchTimer;

        public PageChooseMatchingTable()
        {
            InitializeComponent();
            // Runs after InitializeComponent because the combo boxes exist only from then on; the
            // static descriptor is read once here, so later changes to it do not reach pages that
            // already exist.
            cbSourceTables.Descriptor = DefaultTableUIDescriptor;
            cbTargetTables.Descriptor = DefaultTableUIDescriptor;
        }

        //Events
        //----------------------
        public event EventHandler ShowMatchDetails;

        /// <summary>
        /// The button is enabled from this value on first activation only, so handlers attached
        /// after that do not enable it.
        /// </summary>
        public bool CanShowMatchDetails
        {
            get { return ShowMatchDetails != null; }
        }

        private void btnShowMatchDetails_Click(object sender, EventArgs e)
        {
            if (ShowMatchDetails != null)
                ShowMatchDetails(sender, e);
        }

        private void PageChooseMatchingTable_PageActivating(object sender, EventArgs e)
        {
            if (m_PageActivated) return;
            m_PageActivated = true;
            // Source tables are filled before target tables; the column list and best-column guess
            // work against whatever target table is already set at that moment.
            btnShowMatchDetails.Enabled = CanShowMatchDetails;
            FillSourceTables();
            FillTargetTables();
        }

        private void cbMatchColumn_SelectedIndexChanged(object sender, EventArgs e)
        {
            matchStatistik1.SourceKeyColumnName = ((PropertyDescriptor)cbMatchColumn.SelectedItem).Name;
            StartMatchTimer();
        }
        
        /// <summary>
        /// Gives subclasses a way to supply a derived statistic for CalcBestKeyColumn; the visible
        /// matchStatistik1 is created directly in InitializeComponent and not through this method.
        /// </summary>
        protected virtual MatchStatistik CreateMatchStatistik()
        {
            return new MatchStatistik();
        }

        protected void CalcBestKeyColumn()
        {
            // Names are collected in combo order so the index returned by CalcBestColumn is also a
            // combo index; for example, items [Id, Name, Code] and a result of 2 select Code. A
            // result of -1 leaves the current selection unchanged.
            List<String> names = new List<string>();

			foreach (PropertyDescriptor desc in cbMatchColumn.Items)
			{
				names.Add(desc.Name);
			}
			int i = MatchingHelper.CalcBestColumn(m_SourceTable, m_TargetTable, names, CreateMatchStatistik());

			if (i != -1) cbMatchColumn.SelectedIndex = i;
        }

        //Inhalte Tabellenlisten
        //---------------------
        public delegate void QueryTablesEventHandler(object sender, QueryTablesEventArgs e);

        public event QueryTablesEventHandler QuerySourceTables;

        public event QueryTablesEventHandler QueryTargetTables;

        #region QueryTablesEventArgs
        /// <summary>
        /// A fresh instance is created for each query, and handlers append their candidate tables
        /// to Tables.
        /// </summary>
        public sealed class QueryTablesEventArgs : EventArgs
        {
            private List<object> m_Tables = new List<object>();

            public QueryTablesEventArgs()
            { }

            public List<object> Tables { get { return m_Tables; } }
        }

        #endregion

        /// <summary>
        /// Lazy iterator: the query event is raised and the Enabled state is set again on every
        /// enumeration, so handlers run several times per fill, because Count() and First() in
        /// FillSourceTables each enumerate it.
        /// </summary>
        IEnumerable<object> AvailableSourceTables
        {
            get
            {
                QueryTablesEventArgs args = new QueryTablesEventArgs();
                if (QuerySourceTables != null)
                    QuerySourceTables(this, args);
                // Adds the current source table if no handler offered it, so the current selection
                // can still appear in the list.
                if (SourceTable != null)
                {
                    if (!args.Tables.Contains(SourceTable))
                        args.Tables.Add(SourceTable);
                }

                // Counts candidates before filtering; FillSourceTables then overrides this with
                // the filtered count.
                if (args.Tables.Count > 1)
                    cbSourceTables.Enabled = true;
                else
                    cbSourceTables.Enabled = false;

                foreach (Object obj in args.Tables)
                {
                    // Only objects for which ListHelper yields a typed list are offered.
                    var list = ListHelper.GetTypedList(obj);
                    if (list != null)
                        yield return obj;
                }
            }
        }

        protected void FillSourceTables()
        {
            var tables = AvailableSourceTables;
            cbSourceTables.DataSource = tables;
            cbSourceTables.Enabled = tables.Count() > 1;

            // An existing SourceTable takes priority; otherwise the first candidate is chosen, and
            // with no candidates nothing is selected.
            if (SourceTable != null && cbSourceTables.SelectedItem == null)
                cbSourceTables.SelectedItem = SourceTable;

            if (cbSourceTables.SelectedItem == null && tables.Count() > 0)
            {
                cbSourceTables.SelectedItem = tables.First();
            }
        }



        IEnumerable<object> AvailableTargetTables
        {
            get
            {
                QueryTablesEventArgs args = new QueryTablesEventArgs();
                if (QueryTargetTables != null)
                    QueryTargetTables(this, args);
                // The current target table is added even when it is null; the filter below then
                // decides whether it is shown.
                if (!args.Tables.Contains(TargetTable))
                    args.Tables.Add(TargetTable);

                foreach (Object obj in args.Tables)
                {
                    var list = ListHelper.GetTypedList(obj);
                    // Same acceptance rule the TargetTable setter enforces, so every listed item
                    // can supply a target key column name.
                    if (list is IKeyList || obj is IKeyColumnNameProvider)
                        yield return obj;
                }
            }
        }

        protected void FillTargetTables()
        {
            var tables = AvailableTargetTables;
            cbTargetTables.DataSource = tables;
            cbTargetTables.Enabled = tables.Count() > 1;
            // Selects TargetTable even when it is null.
            cbTargetTables.SelectedItem = TargetTable;
        }

        public void FillSourceColumns()
        {
            object tableObject = null;
            if (cbSourceTables.SelectedItem != null)
                tableObject = cbSourceTables.SelectedItem;

            // The list is cleared before the null check, so a missing source table leaves an empty
            // column list.
            cbMatchColumn.Items.Clear();
            if (tableObject == null)
                return;

			PropertyDescriptorCollection props = ListHelper.GetListColumns(tableObject);

			// foreach casts each descriptor, so every column returned here must be a
			// ProxyPropertyDescriptor or an InvalidCastException is thrown.
			foreach (ProxyPropertyDescriptor desc in props)
            {
				if(!desc.Hidden)
				{
					Type t = desc.PropertyType;
					// Keeps only visible columns whose type is object or satisfies MatchType
					// against IConvertible.
					if (t == typeof(object) ||
						t.MatchType(typeof(IConvertible)))
					{
						cbMatchColumn.Items.Add(desc);
					}
				}
                
            }

            CalcBestKeyColumn();
        }

        /// <summary>
        /// Finds the entry whose typed list is the given object by reference; if there is none, the
        /// selection is cleared.
        /// </summary>
        private void SelectTable(TypeDescriptionComboBoxTree tree, object value)
        {
            IEnumerable tables = tree.DataSource as IEnumerable;
            if (tables == null)
                return;

            foreach (object obj in tables)
            {
                ITypedList list = ListHelper.GetTypedList(obj);
                if (list == value)
                {
                    tree.SelectedItem = obj;
                    return;
                }
            }

            tree.SelectedItem = null;
        }

        //Item Array der Tabellenlisten Comboboxen aufbauen
        //---------------------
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
                get { return m_Caption; }
                set { m_Caption = value; }
            }

            public object Table
            {
                get { return m_Table; }
                set { m_Table = value; }
            }

            /// <summary>
            /// Sucht die TableComboBoxItem zu einem gegebenen DataSource-Objekt
            /// </summary>
            public static TableComboBoxItem FindTableComboBoxItem(ComboBox box, object table)
            {
                foreach (TableComboBoxItem item in box.Items)
                {
                    if (item.Table == table)
                        return item;
                }

                return null;
            }

            /// <summary>
            /// Sucht den Index zu einem gegebenen TableObject.
            /// </summary>
            public static int GetTableItemIndex(ComboBox box, object table)
            {
                // Starts at -1 so the first item gets index 0; comparison is by reference.
                int i = -1;
                foreach (TableComboBoxItem item in box.Items)
                {
                    i++;
                    if (item.Table == table)
                        return i;
                }

                return -1;
            }
        }
        //---------------------

        //Properties
        //----------------------
        protected object m_SourceTable;

        /// <summary>
        /// Static and shared by every instance of the page; hidden from the designer so it is never
        /// serialized.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static UITypeDescriptor DefaultTableUIDescriptor { get; set; }

        public object SourceTable
        {
            get
            {
                return m_SourceTable;
            }
            set
            {
                // Null and unchanged values are ignored, so this setter cannot clear the table;
                // the combo handler clears it through the field instead.
                if (value == m_SourceTable) return;
                if (value == null) return;

                var list = ListHelper.GetTypedList(value);

                m_SourceTable = value;
				cbSourceTables.SelectedItem = value;
                matchStatistik1.SourceTable = value;
                
                OnSourceTableChanged();
            }
        }

        public string SourceKeyColumnName
        {
            get
            {
                PropertyDescriptor xPropSelected = (PropertyDescriptor)cbMatchColumn.SelectedItem;
                if (xPropSelected != null)
                    return xPropSelected.Name;

                return null;
            }
            set
            {
                // Forces activation so the column list exists before a name is looked up.
                if(!m_PageActivated)
                PageChooseMatchingTable_PageActivating(null, EventArgs.Empty);

                // No match leaves the selection as it was; if names repeat, the last match wins.
                foreach (PropertyDescriptor xProp in cbMatchColumn.Items)
                {
                    if (xProp.Name == value)
                    {
                        cbMatchColumn.SelectedItem = xProp;
                    }
                }
            }
        }

        protected virtual void OnSourceTableChanged()
        {
        }

        //----------------
        protected object m_TargetTable;

        public object TargetTable
        {
            get
            {
                return m_TargetTable;
            }
            set
            {
                if (m_TargetTable == value)
                    return;
                if (value == null)
                    return;

                var list = ListHelper.GetTypedList(value);

                // Only tables whose typed list is an IKeyList, or that provide a key column name
                // themselves, are accepted, because the target key column name is taken from them.
                if (!(list is IKeyList) && !(value is IKeyColumnNameProvider))
                    throw new ArgumentException();

                m_TargetTable = value;

                // The key column name is set before the statistic receives the table, so the
                // statistic already has the key name when its table changes.
                TargetKeyColumnName = list is IKeyList ? ((IKeyList)list).KeyColumnName : ((IKeyColumnNameProvider)value).KeyColumnName;
                cbTargetTables.SelectedItem = value;
                matchStatistik1.TargetTable = value;

                OnTargetTableChanged();
            }
        }

        protected string m_TargetKeyColumnName;

        public string TargetKeyColumnName
        {
            get
            {
                return m_TargetKeyColumnName;
            }
            set
            {
                m_TargetKeyColumnName = value;
                // A later TargetTable assignment overwrites this value with the table's own key
                // column name.
                matchStatistik1.TargetKeyColumnName = value;
            }
        }



        public string TargetTableParentCaption
        {
            get { return tbMap.Text; }
            set { tbMap.Text = value; }
        }



        //Events
        //----------------------
        int m_nIgnoreSourceTablesChanged = 0;

        private void cbSourceTables_SelectedItemChanged(object sender, EventArgs e)
        {
            // Nested SelectedItemChanged calls, for example from the SourceTable setter assigning
            // the combo's SelectedItem, return here.
            if (m_nIgnoreSourceTablesChanged > 0)
                return;

            m_nIgnoreSourceTablesChanged++;
            try
            {
                // Clearing the field first stops the setter from treating the same table as
                // unchanged, so the statistic and OnSourceTableChanged always run; with no
                // selection the table stays cleared.
                m_SourceTable = null;
                if (cbSourceTables.SelectedItem != null)
                {
                    SourceTable = cbSourceTables.SelectedItem;
                    FillSourceColumns();
                    StartMatchTimer();
                }
            }
            finally
            {
                // Runs even when a setter throws, so the guard is never left raised.
                m_nIgnoreSourceTablesChanged--;
            }
        }

        int m_nIgnoreTargetTablesChanged = 0;

        private void cbTargetTables_SelectedItemChanged(object sender, EventArgs e)
        {
            if (m_nIgnoreTargetTablesChanged > 0)
                return;

            m_nIgnoreTargetTablesChanged++;
            try
            {
                // If the TargetTable setter throws ArgumentException, the field stays null and the
                // finally block restores the counter.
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

        //----------------------
        protected void StartMatchTimer()
        {
            // Several starts before the next tick lead to only one recalculation.
            matchTimer.Start();
        }

        private void matchTimer_Tick(object sender, EventArgs e)
        {
            // Stopped first so each start produces exactly one CalcMatch.
            matchTimer.Stop();
            matchStatistik1.CalcMatch();
        }

        //----------------------
        protected override void Dispose(bool disposing)
        {
            // Handlers and table references are released only on explicit disposal; components is
            // always non-null once InitializeComponent has run.
            if (disposing && (components != null))
            {
                components.Dispose();

                QuerySourceTables = null;
                QueryTargetTables = null;
                ShowMatchDetails = null;

                m_SourceTable = null;
                m_TargetTable = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; the timer is created with the components container so it is disposed
        /// with it, and PageActivating is wired to the one-time fill.
        /// </summary>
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
            this.cbMatchColumn.AdditionalVerticalLines = (System.Collections.Generic.List<int>)resources.GetObject("cbMatchColumn.AdditionalVerticalLines");
            this.cbMatchColumn.DisplayMember = "DisplayName";
            this.cbMatchColumn.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbMatchColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMatchColumn.FormattingEnabled = true;
            this.cbMatchColumn.ImageToTextPadding = 2;
            this.cbMatchColumn.ImageWidth = 16;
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
    }
}
