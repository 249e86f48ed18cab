using BriveVik.Drawing;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Controls.Dialogs.DefinePattern;
using Gp = BriveVik.Drawing;

namespace BriveVik.Common.Controls.Dialogs.DefinePattern
{
  /// <summary>
  /// Dieser Dialog erlaubt das Auswählen einer Grafik und erlaubt das Überschreiben der Farbe
  /// </summary>
  public class DlgBildMitEinfaerbungWizard : WizardDialog
  {
    /// <summary>
    /// A single page holds all state. The dialog's properties forward to it.
    /// </summary>
    PageEinfaerben page = new PageEinfaerben();

    /// <summary>
    /// Ctor
    /// </summary>
    public DlgBildMitEinfaerbungWizard()
    {
      WizardMode = BriveVik.Common.Controls.Wizard.WizardModes.Tabbed;
      page.Filter = DefinePattern_Resources.FilterGrafikdateien;
      page.Text = DefinePattern_Resources.DlgBildMitEinfaerbungWizard_Desc;
      page.Description = DefinePattern_Resources.TexturAuswaehlenDesc;
      page.Caption = DefinePattern_Resources.TexturAuswaehlen;

      Pages.Add(page);
      UsePageCaptionAsTitle = true;

      // The page is told to end showing when the form closes, whether the dialog was confirmed or
      // cancelled.
      FormClosing += new System.Windows.Forms.FormClosingEventHandler(DlgBildMitEinfaerbungWizard_FormClosing);
    }

    /// <summary>
    /// Das zuerst angezeigte Verzeichnis
    /// </summary>
    public string Folder
    {
      get
      {
        return page.Folder;
      }
      set
      {
        page.Folder = value;
      }
    }

    void DlgBildMitEinfaerbungWizard_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
    {
      page.EndShowPage();
    }


    /// <summary>
    /// Gibt die mit der eingestellten Farbe eingefärbte Textur zurück, ist null wenn kein Bild geladen werden konnte
    /// </summary>
    public BriveVik.Drawing.IImage Image
    {
      // Each read builds a new tinted image from the page's current selection. Read it once and
      // keep the result.
      get
      {
        return page.ColorizedImage;
      }
    }

    /// <summary>
    /// Der Dateiname bzw. Verzeichnis mit den Texturbildern
    /// </summary>
    public string FileName
    {
      // This is the page's selected file as stored, and it may be a folder.
      get
      {
        return page.SelectedFile;
      }
    }
  }
}
