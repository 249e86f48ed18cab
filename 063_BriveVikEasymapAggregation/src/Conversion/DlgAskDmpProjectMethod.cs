/*
 * Wizard dialog with one page that asks whether to convert or to open, exposing the page's answer
 * through Konvertieren.
 */
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Easymap.Aggregation.Conversion;

public class DlgAskDmpProjectMethod : WizardDialog
{
    private readonly PageAskDmpProjectMethod page = new();
    public DlgAskDmpProjectMethod()
    {
        Pages.Add(this.page);
        this.UsePageCaptionAsTitle = true;
        // Cancel mode leaves cancelling to the dialog, while the page's links finish it.
        this.WizardMode = WizardModes.Cancel;
    }

    /// <summary>
    /// Gets or sets the convert.
    /// </summary>
    /// <value>The convert.</value>
    public bool Konvertieren
    {
        get => this.page.Konvertieren;
        set => this.page.Konvertieren = value;
    }
}
