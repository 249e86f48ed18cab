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
using BriveVik.Common;

namespace BriveVik.Easymap.App.Dialogs.SelectWindowlessComponents
{
    /// <summary>
    /// A wizard dialog holding a single PageSelectWindowlessComponents. Callers fill it and read
    /// the result through that page.
    /// </summary>
    public class DlgSelectWindowlessComponents: WizardDialog
    {
        private PageSelectWindowlessComponents m_page;

        /// <summary>
        /// Callers use this page to add components, choose Multiselect and read Selection after the
        /// dialog closes. It is created in the constructor and never replaced.
        /// </summary>
        public PageSelectWindowlessComponents PageSelectWindowlessComponents
        {
            get
            {
                return m_page;
            }
        }


        public DlgSelectWindowlessComponents()
        {
            this.Icon = BriveVik.Common.AppHelper.ApplicationIcon.Icon;
            this.AutoFillCaption = true;

            // The page is created and padded before it is added, so it enters the dialog fully set
            // up.
            m_page = new PageSelectWindowlessComponents();
            // This leaves a three-pixel margin between the page's list and the dialog edge.
            m_page.Padding = new Padding(3);

            this.Pages.Add(m_page);

            // Embedded mode is set only after the single page has been added.
            this.WizardMode = WizardModes.Embedded;
        }
    }
}
