using System.Drawing.Printing;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Help;
using BriveVik.Common.Printing;
using BriveVik.Drawing;

namespace BriveVik.Easymap.Controls.Dialogs.PageSetup
{
    /// <summary>
    /// Dialog "Seite einrichten": one page with the paper and page settings of the drawing
    /// surface (<see cref="PaperPageSettings"/>, with a button for the printer settings). All
    /// properties pass straight through to that page, which edits the objects it is given.
    /// </summary>
    [LTHelp("Dialog_Seite_einrichten")]
    public class DlgPageSetup : WizardDialog
    {
        private PaperPageSettings m_page = new PaperPageSettings();

        public DlgPageSetup()
        {
            this.Pages.Add(m_page);
            this.WizardMode = WizardModes.Tabbed;
            this.UsePageCaptionAsTitle = true;
        }

        public PrinterSettings PhysicalPrinterSettings
        {
            get { return m_page.PhysicalPrinterSettings; }
            set { m_page.PhysicalPrinterSettings = value; }
        }

        public DeviceIndependentPageSettings PhysicalPageSettings
        {
            get { return m_page.PhysicalPageSettings; }
            set { m_page.PhysicalPageSettings = value; }
        }

        public DeviceIndependentPageSettings LogicalPageSettings
        {
            get { return m_page.LogicalPageSettings; }
            set { m_page.LogicalPageSettings = value; }
        }

        public SizeF Overlapping
        {
            get { return m_page.Overlapping; }
            set { m_page.Overlapping = value; }
        }

        public bool AdaptElementsToNewSize
        {
            get { return m_page.AdaptElementsToNewSize; }
        }
    }
}
