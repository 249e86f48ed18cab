using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Easymap.App.Export.Grafikexport
{
    /// <summary>
    /// Wizard of the graphics export. Its pages read and write the export settings held here;
    /// the first page that applies creates them when none were given.
    /// </summary>
    public class EMExportGraphicsDialog : WizardDialog
    {
        /// <summary>
        /// The settings edited by the pages (null until given or created).
        /// </summary>
        public GrafikExportSettings Settings { get; set; }

        /// <summary>
        /// Starts with new default settings.
        /// </summary>
        public void CreateSettings()
        {
            this.Settings = new GrafikExportSettings();
        }
    }
}
