using System;
using System.Collections.Generic;

using System.Drawing;
using BriveVik.Common.ComponentModel;
using System.Windows.Forms;

using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Controls.Tables;
using BriveVik.Common.Controls.Tables.Grid;
using BriveVik.Common.Controls.Widgets;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.StringResources;
using BriveVik.Easymap.App.Commandos;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Common.Controls.Widgets.RatingControllers;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.DataManager.Search;
using BriveVik.Easymap.App.DataManager.Sorting;
using BriveVik.Easymap.App.DataProcessing.Export.Graph;
using BriveVik.Easymap.App.DataProcessing.Grid;
using BriveVik.Easymap.App.DataProcessing.Statistic.Summation;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Document;
using BriveVik.Easymap.App.Properties;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Easymap.Controls.GridControl.Filter;
using BriveVik.Easymap.Controls.GridControl.Grouping;
using BriveVik.Easymap.Controls.GridControl.Sorting;
using BriveVik.Easymap.Controls.Histogram;
using BriveVik.Easymap.Controls.UIElements;
using BriveVik.Maps.Providers.Winforms;
using BriveVik.Data.Common.Lookup;
using BriveVik.Data.Common.Structural;
using BriveVik.Data.Common.Views;
using BriveVik.Easymap.App.Methods;
using BriveVik.Easymap.Controls.Map;
using BriveVik.Easymap.Controls.PresentationModel;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Graphs;
using BriveVik.Maps.Layout;
using BriveVik.Common.Controls.Tables.Grid.Search;
using BriveVik.Common.Controls.Tables.Grid.XMLLayout;
using BriveVik.Maps.Layout.Winforms.Controls;
using BriveVik.Data.Common;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Winforms.Gadgets;
using BriveVik.WindowlessComponents.Serialization;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.Controls.Gadgets;
using BriveVik.Common.Controls.Graphics;
using BriveVik.Common.Controls.Menu;
using BriveVik.Common.Controls.Panels;
using BriveVik.Easymap.Controls.Graph;
using BriveVik.Services.WinForms.Dialogs;
using BriveVik.Common.Controls.Tables.BusinessRules;
using BriveVik.Easymap.Controls.BusinessRules;
using BriveVik.Easymap.Dialogs.Sort;
using BriveVik.Easymap.App.ComponentModel;
using BriveVik.Maps.Geocoding.LineStructures;
using BriveVik.Common.Controls.Panes;
using BriveVik.Common.Graphics;
using BriveVik.Common.Controls.CellRenderers;
using BriveVik.Data.Common.File;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.AppHelper;
using BriveVik.Theming.Winforms.Theming;
using BriveVik.Common.CommandSupport.Options;
using BriveVik.Common.CommandSupport.Parameters;
using BriveVik.Common.CommandSupport.Validators;
using BriveVik.Common.ComponentModel.Specifications;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Help;
using BriveVik.Common.Controls.Pages;
using BriveVik.Common.Controls.Pages.Tabs;
using BriveVik.Common.Controls.Tables.Grid.Commands;
using BriveVik.Common.Controls.Tables.Grid.Filter;
using BriveVik.Common.Controls.Toolstrips;
using BriveVik.Common.Controls.TreePages;
using BriveVik.Common.Controls.TreePages.Parameterpages;
using BriveVik.Common.Converter;
using BriveVik.Drawing.Winforms;
using BriveVik.Common.Graphics.People;
using BriveVik.Common.Helpers;
using BriveVik.Data.Common.Structural.Datatype;
using BriveVik.Data.Common.Structural.Datatype.Schema;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.DataProcessing;
using BriveVik.Easymap.App.FolderManager;
using BriveVik.Easymap.App.UI;
using BriveVik.Easymap.App.UI.Domain;
using BriveVik.Easymap.Controls.Loading;
using BriveVik.Easymap.Controls.UIManagement.Gadgets;
using BriveVik.Easymap.Controls.UIManagement.Measure;
using BriveVik.Maps.Analysis.UI;
using BriveVik.Maps.GDAL;
using BriveVik.Maps.Geocoding;
using BriveVik.Maps.Raster;
using BriveVik.Services.WinForms;
using BriveVik.Services.WinForms.ExportControls;
using BriveVik.Services.WinForms.Gadgets;
using BriveVik.Services.WinForms.ImportControls;
using BriveVik.Services.WinForms.ObjectListViewCells;
using BriveVik.Services.WinForms.ObjectListViewFilter;
using BriveVik.Theming.Winforms;
using BriveVik.WindowlessComponents.Serialization.Converter;
using BriveVik.WindowlessComponents.Special.Predefined.Converter;
using BriveVik.WindowlessComponents.Winforms.Dialogs;

namespace BriveVik.Easymap.App.Dialogs.SelectWindowlessComponents
{
    public partial class PageSelectWindowlessComponents : WizardPage
    {
        /// <summary>
        /// While this is true, both check handlers stand aside. It starts true so that checks set
        /// by AddComponent before Load are left as they are. In single-select mode several items
        /// can therefore be pre-checked.
        /// </summary>
        private bool bInItemCheck;

        /// <summary>
        /// Multi-select is the default, which shows plain checkboxes.
        /// </summary>
        private bool m_bMultiselect = true;

        public PageSelectWindowlessComponents()
        {
            this.bInItemCheck = true;
            
            InitializeComponent();
        }

        public void AddComponent(ILTComponent c)
        {
            AddComponent(c, false);
        }

        /// <summary>
        /// WindowlessComponent items show their Path, and all other components show their Caption.
        /// ImageIndex is taken from the count before the image is added, so it points at the image
        /// about to be appended.
        /// </summary>
        public void AddComponent(ILTComponent c, bool bCheck)
        {
            WindowlessComponent subobject = c as WindowlessComponent;

            string sCaption = subobject == null ? c.Caption : subobject.Path;

            ListViewItem item = listView1.Items.Add(sCaption);
            item.Tag = c;

            if (c is IIconProvider)
            {
                var drawingImage = ((IIconProvider)c).GetIcon(new IconProviderArgs(BriveVik.Drawing.Winforms.Extensions.FromGDI(this.imageList1.ImageSize), BriveVik.Drawing.Winforms.Extensions.FromGDI(this.listView1.BackColor), WinformsFactory.Default));
                if(drawingImage != null)
                {
                    item.ImageIndex = this.imageList1.Images.Count;
                    item.Checked = bCheck;

                    this.imageList1.Images.Add(BriveVik.Drawing.Winforms.Extensions.ToGDI(drawingImage));
                }
            }

        }

        /// <summary>
        /// Single-select swaps the checkboxes for 14×14 radio images in the list's back color.
        /// Setting the current value again does nothing, so the image list is not recreated.
        /// </summary>
        public bool Multiselect
        {
            get { return m_bMultiselect; }
            set 
            {
                if (m_bMultiselect == value)
                    return;
                m_bMultiselect = value; 
                if(!m_bMultiselect)
                {
                    listView1.StateImageList = RadioButtonImageList.Create(new Size(14, 14), listView1.BackColor);
                }
                else
                {
                    listView1.StateImageList = null;
                }
            }
        }

        /// <summary>
        /// The components are returned in list order, one per item, as passed to AddComponent.
        /// </summary>
        public List<ILTComponent> Items
        {
            get
            {
                List<ILTComponent> l = new List<ILTComponent>();
                foreach (ListViewItem item in listView1.Items)
                {
                    l.Add(item.Tag as ILTComponent);
                }
                return l;
            }
        }

        /// <summary>
        /// Only checked items are returned, in list order. The list is empty when nothing is
        /// checked.
        /// </summary>
        public List<ILTComponent> Selection
        {
            get
            {
                List<ILTComponent> l = new List<ILTComponent>();
                foreach (ListViewItem item in listView1.Items)
                {
                    if (item.Checked)
                        l.Add(item.Tag as ILTComponent);
                }
                return l;
            }
        }

        /// <summary>
        /// The header is hidden, so the single column is stretched to the list width to keep
        /// captions from being cut off.
        /// </summary>
        private void listView1_Resize(object sender, EventArgs e)
        {
            columnHeaderElemente.Width = listView1.Width;
        }

        private void listView1_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (bInItemCheck)
                return;
            if (Multiselect)
                return;

            // The flag is raised so that ItemCheck lets these unchecks through instead of
            // reverting them, and so this handler does not run again for each one.
            bInItemCheck = true;
            foreach (ListViewItem item in listView1.Items)
            {
                if (item != e.Item)
                    item.Checked = false;
            }
            bInItemCheck = false;
        }

        /// <summary>
        /// In single-select mode the user cannot clear the checked item directly, so one item stays
        /// chosen. Only unchecks made by listView1_ItemChecked, or made before Load, get through.
        /// </summary>
        private void listView1_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (!Multiselect)
            {
                if (e.NewValue == CheckState.Unchecked)
                {
                    if (!bInItemCheck)
                        e.NewValue = CheckState.Checked;
                }
            }
        }

        /// <summary>
        /// From here on, user clicks are governed by the single-select rules.
        /// </summary>
        private void PageSelectWindowlessComponents_Load(object sender, EventArgs e)
        {
            this.bInItemCheck = false;
        }
    }
}
