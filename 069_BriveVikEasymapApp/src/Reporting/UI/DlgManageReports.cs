/*
 * Shows one report-management page in a wizard dialog that offers only a Finish step, and passes
 * the document through to that page.
 */
using System.Windows.Forms;

using BriveVik.Common;
using AppHelper = BriveVik.Common.AppHelper;
using BriveVik.Easymap.App.Doc;
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Easymap.App.Reporting.UI
{
	public class DlgManageReports : WizardDialog
	{	
        private PageManageReports m_page;
        public PageManageReports PageManageReports
        {
            get { return m_page; }
        }

        public DlgManageReports()
        {
            Icon = AppHelper.ApplicationIcon.Icon;
            AutoFillCaption = true;

            m_page = new PageManageReports();
            this.Pages.Add(m_page);

            this.WizardMode = WizardModes.FinishOnly;
        }

        /// <summary>
        /// The dialog keeps no document of its own; getting or setting it goes straight to the page
        /// created in the constructor.
        /// </summary>
        public EMDocument Document
        {
            get { return PageManageReports.Document; }
            set { PageManageReports.Document = value; }
        }
	}
}
