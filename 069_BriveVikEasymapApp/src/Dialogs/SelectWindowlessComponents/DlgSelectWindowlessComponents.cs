/*
 * Hosts a single PageSelectWindowlessComponents in a WizardDialog set to embedded mode, with the
 * application icon and an automatically filled caption. The page is created and added to Pages in
 * the constructor. This means callers can fill and read it through the
 * PageSelectWindowlessComponents property straight after construction, before the dialog is shown.
 */
using System.Drawing;
using BriveVik.Common.ComponentModel;
using System.Windows.Forms;

using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Document;
using BriveVik.Easymap.App.Properties;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Easymap.Controls.GridControl.Filter;
using BriveVik.Maps.Providers.Winforms;
using BriveVik.Data.Common.Views;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Layout;
using BriveVik.Data.Common;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.Graphics;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.AppHelper;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Toolstrips;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.App;
using BriveVik.Services.WinForms;
using BriveVik.Theming.Winforms;
using BriveVik.Common;

namespace BriveVik.Easymap.App.Dialogs.SelectWindowlessComponents
{
    public class DlgSelectWindowlessComponents: WizardDialog
    {
        /// <summary>
        /// The dialog's only page. It is created once in the constructor and never replaced, so the
        /// property below always returns this same instance.
        /// </summary>
        private PageSelectWindowlessComponents m_page;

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

            m_page = new PageSelectWindowlessComponents();
            // Three pixels of padding on every side keep the list off the dialog's edges.
            m_page.Padding = new Padding(3);

            this.Pages.Add(m_page);

            this.WizardMode = WizardModes.Embedded;
        }
    }
}
