/*
 * A maximized dialog that hosts a single PageReportVorschau, shows a help button and offers only a
 * close action. The ReportGenerator is not stored by the dialog: it is read from and written to
 * that page, so the page must exist before the property is used.
 */
using BriveVik.Common;
using AppHelper = BriveVik.Common.AppHelper;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Help;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;

namespace BriveVik.Easymap.App.Reporting.UI
{
    [LTHelpAttribute("Dialog_Reportvorschau")]
    public class DlgReportVorschau : WizardDialog
    {
        PageReportVorschau m_page;
        public PageReportVorschau PageReportVorschau { get { return m_page; } }

        public DlgReportVorschau()
        {
            Icon = AppHelper.ApplicationIcon.Icon;
            MinimizeBox = false;
            MaximizeBox = true;
            KeyPreview = false;
            WindowState = System.Windows.Forms.FormWindowState.Maximized;
            AutoFillCaption = true;
            // The page is created here, so PageReportVorschau and ReportGenerator are non-null
            // from the moment the constructor returns.
            m_page = new PageReportVorschau();
            Pages.Add(m_page);
            WizardMode = WizardModes.ShowHelpButton;
            SetShowCloseOnly();
        }
        
        /// <summary>
        /// Passes straight through to the hosted page's ReportGenerator.
        /// </summary>
        public ReportGenerator ReportGenerator
        {
            get
            {
                return PageReportVorschau.ReportGenerator;
            }
            set
            {
                PageReportVorschau.ReportGenerator = value;
            }
        }
    }
}
