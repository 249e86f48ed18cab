/*
 * Holds one data export's choices: the sources or report, the provider, and the target path. The
 * command's wizard and its export step share this object. Only ShowResult is saved to and loaded
 * from the registry.
 */
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Registry;
using static BriveVik.Common.Resources;
using BriveVik.Data.Common;
using BriveVik.Data.Providers.Export;
using BriveVik.Easymap.MSOfficeInterop.DataExport;
using BriveVik.Easymap.MSOfficeInterop.DataExport.UI_;
using System.Collections.Generic;
using System.ComponentModel;


namespace BriveVik.Easymap.MSOfficeInterop.DataExport
{
    public class DataExportSettings
    {
        public IEnumerable<ILTComponent> DataSources { get; set; }
        public ILTComponent Report { get; set; }

        public IDataExportProvider Provider { get; set; }

        /// <summary>
        /// Holds a file path or a folder, depending on the provider's filename type. In combined
        /// mode it is resolved through GetFilenameForProvider.
        /// </summary>
        [Description("Dateiname oder Verzeichnis")]
        public string Filename { get; set; }


        /// <summary>
        /// When true, the wizard has no save page, and single-file output is switched on for the
        /// providers that support it.
        /// </summary>
        public bool CombinedExportMode { get; set; }

        public bool ShowResult { get; set; }

        public void SaveToRegistry()
        {
            Registry.Default.WriteValue("Settings\\DataExport", "ShowExport", ShowResult);
        }

        /// <summary>
        /// The current value serves as the default when no registry value exists yet.
        /// </summary>
        public void LoadFromRegistry()
        {
            ShowResult = Registry.Default.ReadValue("Settings\\DataExport", "ShowExport", ShowResult);
        }
    }
}
