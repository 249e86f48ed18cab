using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
    /// <summary>
    /// Factory delegate that builds and returns a WinForms Control for a page.
    /// </summary>
    public delegate Control CreateAreatextAnalysisMacroPage();
}
