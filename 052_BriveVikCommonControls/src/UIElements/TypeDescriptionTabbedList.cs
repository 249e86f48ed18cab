/*
 * Splits DataSource into tabs, one for each distinct first category among the items' descriptions.
 * Each tab holds a TypeDescriptionListView that gets the items of that category and hides the
 * category in their captions. Assigning DataSource rebuilds every tab through UpdateList.
 * Selection changes in the active tab's list, and tab switches, are turned into the SelectedItems
 * array and the SelectedItemChanged event. Double clicks are forwarded as ItemDoubleClick.
 * Descriptor and MultiSelect must be set before DataSource, since they are only read while tabs
 * are built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.UIElements;
using UseDescriptionEventArgs = BriveVik.Common.UIElements.TypeDescriptionEventArgs<BriveVik.Common.ComponentModel.ILTComponent>;
using System.ComponentModel;
using System.Drawing;

namespace BriveVik.Common.Controls.UIElements
{
    public partial class TypeDescriptionTabbedList : UserControl
    {
        /// <summary>
        /// Creates a new instance of the TypeDescriptionTabbedList class.
        /// </summary>
        public TypeDescriptionTabbedList()
        {
            InitializeComponent();
            Descriptor = UITypeDescriptor.Default;
            // Starts as an empty array, so SelectedItem returns null before anything is chosen.
            SelectedItems = new BriveVik.Common.ComponentModel.ILTComponent[0];
        }

        private UITypeDescriptor m_Descriptor;
        /// <summary>
        /// Gets or sets the UITypeDescriptor used to read in the DataSource.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UITypeDescriptor Descriptor
        {
            get { return m_Descriptor; }
            // Assigning a descriptor does not rebuild the tabs; only a later DataSource assignment
            // uses it.
            set { m_Descriptor = value; }
        }

        private IEnumerable<ILTComponent> m_DataSource;
        /// <summary>
        /// Gets or sets the object containing the items.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<ILTComponent> DataSource
        {
            get { return m_DataSource; }
            set
            {
                // Every assignment rebuilds all tabs and their lists. Null leaves the tab control
                // empty.
                m_DataSource = value;
                UpdateList();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating wheter the component supports multiple
        /// selection.
        /// </summary>
        [DefaultValue(false)]
        public bool MultiSelect
        {
            // Copied into each list view when its tab is created. Changing it later does not
            // affect existing tabs.
            get;
            set;
        }

        /// <summary>
        /// Gets an array containing the current selected items.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILTComponent[] SelectedItems
        {
            get; protected set;
        }

        /// <summary>
        /// Gets the first selected item or null.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILTComponent SelectedItem
        {
            get
            {
                if (SelectedItems == null || SelectedItems.Length == 0)
                    return null;
                return SelectedItems[0];
            }
        }

        /// <summary>
        /// Invoked whenever the selected item chages.
        /// </summary>
        public event EventHandler SelectedItemChanged;

        #region Some pretty dirty private code

        /// <summary>
        /// The source is enumerated here for the tab names and again by each tab's list, so it must
        /// allow repeated enumeration. Items whose description has no categories appear in no tab.
        /// Example: first categories "Shapes", "Text", "Shapes" give two tabs, "Shapes" and "Text".
        /// </summary>
        private void UpdateList()
        {
            // Old pages are disposed and then removed. On the first assignment this also drops the
            // two pages that come from the designer.
            foreach (TabPage oldPage in tabControl1.TabPages.Cast<TabPage>().ToArray())
                oldPage.Dispose();
            tabControl1.TabPages.Clear();

            if (DataSource == null || Descriptor == null) return;
            string[] names = DataSource.Where(c => Descriptor.GetTypeDescription(c).Categories.Count > 0).Select(c => Descriptor.GetTypeDescription(c).Categories[0].Caption).Distinct().ToArray();
            // Hidden while pages are added so the tab control is not redrawn for each new page.
            tabControl1.Visible = false;
            foreach (string cat in names)
            {
                TabPage tab = FindTab(cat);
                if (tab == null)
                    tab = AddPage(cat);
            }
            tabControl1.Visible = true;
            if (tabControl1.TabPages.Count > 0)
            {
                // Selecting the first item of the first list raises that list's
                // SelectedIndexChanged, which fills SelectedItems and raises SelectedItemChanged.
                tabControl1.SelectedIndex = 0;
                ((ListViewItem)((TypeDescriptionListView)tabControl1.SelectedTab.Controls.Cast<object>().First()).Items.Cast<object>().First()).Selected = true;
            }
        }

        private TabPage FindTab(string caption)
        {
            return tabControl1.TabPages.Cast<TabPage>().Where(page => page.Text == caption).FirstOrDefault();
        }

        /// <summary>
        /// The tab already shows the first category, so the list skips one category in each caption
        /// and does not group. DataSource is assigned after Descriptor because the list fills as
        /// soon as its source is set. The filter is a lazy query, so it runs again on every fill of
        /// that list.
        /// </summary>
        TabPage AddPage(string cat)
        {
            TabPage page = new TabPage(cat);
            tabControl1.TabPages.Add(page);

            TypeDescriptionListView listView = new TypeDescriptionListView();

            page.Controls.Add(listView);

            listView.MultiSelect = MultiSelect;
            listView.UseGroups = false;
            listView.UsePath = true;
            listView.SkipCategories = 1;
            listView.Descriptor = Descriptor;
            listView.DataSource = DataSource.Where(c => Descriptor.GetTypeDescription(c).Categories.Count > 0 &&
                    Descriptor.GetTypeDescription(c).Categories[0].Caption == cat);
            listView.Size = new System.Drawing.Size(100, 100);
            listView.Dock = DockStyle.Fill;

            listView.SelectedIndexChanged += new EventHandler(listView_SelectedIndexChanged);
            listView.DoubleClick += new EventHandler(listView_DoubleClick);

            return page;
        }

        /// <summary>
        /// Returns the first control of the active tab, which AddPage makes the tab's list view.
        /// </summary>
        private TypeDescriptionListView CurrentListView
        {
            get
            {
                if (tabControl1.SelectedTab == null) return null;
                return (TypeDescriptionListView)tabControl1.SelectedTab.Controls.Cast<object>().FirstOrDefault();
            }
        }

        /// <summary>
        /// The selection is reset first and filled only from the list on the active tab. An event
        /// from any other list therefore leaves SelectedItems empty. SelectedItemChanged is raised
        /// on every call, even when the selection did not change.
        /// </summary>
        void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            SelectedItems = new BriveVik.Common.ComponentModel.ILTComponent[0];
            TypeDescriptionListView view = CurrentListView;
            if (view != null && sender == view)
                SelectedItems = view.SelectedObjects.Cast<ILTComponent>().ToArray();
            if (SelectedItemChanged != null)
                SelectedItemChanged(this, EventArgs.Empty);
        }

        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The list view of the new tab is passed as sender. Switching tabs therefore takes
            // that list's selection into SelectedItems and raises SelectedItemChanged.
            listView_SelectedIndexChanged(CurrentListView, EventArgs.Empty);
        }

        /// <summary>
        /// Invoked whenever the user aktivates a item by double clicking it.
        /// </summary>
        public event EventHandler ItemDoubleClick;

        /// <summary>
        /// The event is raised with this control as sender, not the list view that was clicked.
        /// </summary>
        void listView_DoubleClick(object sender, EventArgs e)
        {
            if (ItemDoubleClick != null)
                ItemDoubleClick(this, e);
        }
        #endregion

        #region Clean up

        /// <summary>
        /// Setting DataSource to null runs UpdateList, which disposes the built tab pages before
        /// base disposal. SelectedItem copes with the null array that SelectedItems is set to here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            SelectedItemChanged = null;
            DataSource = null;
            SelectedItems = null;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Vom Designer generierter Code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private TabControl tabControl1;
        /// <summary>
        /// Placeholder pages from the designer. They stay until the first DataSource assignment
        /// removes them.
        /// </summary>
        private TabPage tabPage1;
        private TabPage tabPage2;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TypeDescriptionTabbedList));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tabControl1.SuspendLayout();
            this.SuspendLayout();
            //
            // tabControl1
            //
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            //
            // tabPage1
            //
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            //
            // tabPage2
            //
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            //
            // TypeDescriptionTabbedList
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl1);
            this.Name = "TypeDescriptionTabbedList";
            this.tabControl1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
