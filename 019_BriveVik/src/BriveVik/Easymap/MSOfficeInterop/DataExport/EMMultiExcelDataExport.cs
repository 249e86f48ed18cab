/*
 * Excel exporter that writes either one workbook for all tables or one workbook per table,
 * switched by SingleFiles. It wraps an EMExcelDataExport and forwards most properties to it. In
 * single-file mode, StartExport and EndExport do no Excel work. Instead, each DoExport runs the
 * inner exporter's full start, export and end cycle into a file named for that table. In that
 * mode, file errors are collected into a warning rather than stopping the export. Events from the
 * inner exporter are raised again with this object as sender.
 */
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces;
using BriveVik.Common.IO;
using BriveVik.Common.Logging;
using static BriveVik.Common.Resources;
using BriveVik.Common.Strings;
using BriveVik.Data.Common;
using BriveVik.Data.Providers.Export;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.MSOfficeInterop.DataExport.UI_;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;


namespace BriveVik.Easymap.MSOfficeInterop.DataExport
{
    public class EMMultiExcelDataExport : IDataExportProvider, IProgressReporterProperty, ISingleFilesProperty, IServiceProviderSite
    {
        /// <summary>
        /// Holds the combined warning only in single-file mode. In single-workbook mode the inner
        /// exporter's warning is used.
        /// </summary>
        private string _WarningMessage;
        public EMMultiExcelDataExport(EMDocument document)
        {
            Document = document;
            ExcelExport = new EMExcelDataExport(document);
            ExcelExport.FileCreated += ExcelExport_FileCreated;
            ExcelExport.QueryFilename += ExcelExport_QueryFilename;
            // Extension is used only when building per-table file names in single-file mode.
            Extension = DefaultExtension;

            OverviewSheet = true;
        }

        public EMDocument Document { get; private set; }
        private EMExcelDataExport ExcelExport { get; set; }
        public IServiceProvider ServiceProvider { get => ExcelExport.ServiceProvider; set => ExcelExport.ServiceProvider = value; }
        public string Description { get { return ExcelExport.Description; } }
        public string Filter { get { return ExcelExport.Filter; } }
        public string DefaultExtension { get { return ExcelExport.DefaultExtension; } }

        public string Extension { get; set; }
        public bool SingleFiles { get; set; }
        public bool OverviewSheet { get => ExcelExport.AddOverview; set => ExcelExport.AddOverview = value; }

        /// <summary>
        /// A single workbook needs a file name, while per-table output needs a folder. The command
        /// uses this to decide how to split the chosen path.
        /// </summary>
        public DataExportProviderFilenameType FilenameType
        {
            get
            {
                if (!SingleFiles)
                    return DataExportProviderFilenameType.File;
                else
                    return DataExportProviderFilenameType.Directory;
            }
        }
        public string Folder { get { return ExcelExport.Folder; } set { ExcelExport.Folder = value; } }
        public string Filename { get { return ExcelExport.Filename; } set { ExcelExport.Filename = value; } }
        public IDataExportScriptingContext ScriptingContext { get => ExcelExport.ScriptingContext; set => ExcelExport.ScriptingContext = value; }
        public bool UseFormatedValues { get => ExcelExport.UseFormatedValues; set => ExcelExport.UseFormatedValues = value; }
        public bool UseFilteredView { get => ExcelExport.UseFilteredView; set => ExcelExport.UseFilteredView = value; }
        public bool ApplyAutoFilter { get => ExcelExport.ApplyAutoFilter; set => ExcelExport.ApplyAutoFilter = value; }
        public string WarningMessage
        {
            get
            {
                if (!SingleFiles)
                    return ExcelExport.WarningMessage;
                else
                    return _WarningMessage;
            }
            set
            {
                if (SingleFiles)
                    _WarningMessage = value;
                else
                    ExcelExport.WarningMessage = value;
            }
        }

        public event EventHandler<QueryFilenameEventArgs> QueryFilename;
        public event EventHandler<FileCreatedEventArgs> FileCreated;

        public bool HasValidResult
        {
            get
            {
                return ExcelExport.HasValidResult;
            }
        }

        /// <summary>
        /// In folder mode there is no single file to open, so the folder itself is opened. A
        /// failure is traced and returns false.
        /// </summary>
        public bool OpenExportResult(IWin32Window wnd)
        {
            if (FilenameType == DataExportProviderFilenameType.File)
                return ExcelExport.OpenExportResult(wnd);
            else
            {
                try
                {
                    Process.Start(Folder);
                    return true;
                }
                catch (Exception ex)
                {
                    TraceHelper.TraceError(ex, true);
                    return false;
                }
            }

        }

        /// <summary>
        /// Each read creates a new settings control bound to this exporter.
        /// </summary>
        public Control SettingsControl
        {
            get
            {
                ExcelDataExportSettingsControl ctrl = new ExcelDataExportSettingsControl();
                ctrl.Export = this;
                return ctrl;
            }
        }

        /// <summary>
        /// The warning is cleared for the whole run. In folder mode the inner exporter starts once
        /// per table in DoExport instead.
        /// </summary>
        public void StartExport()
        {
            WarningMessage = string.Empty;
            if (FilenameType == DataExportProviderFilenameType.File)
                ExcelExport.StartExport();
        }

        public void DoExport(ILTComponent dataSource)
        {
            if (FilenameType == DataExportProviderFilenameType.File)
            {
                ExcelExport.DoExport(dataSource);
                return;
            }

            bool isDataSourceUsed = false;
            // The table caption is made available to the filename scripting. After StartExport,
            // IsTablenameUsed tells whether the generated name already contains it.
            if (ScriptingContext != null)
                ScriptingContext.Tablename = dataSource.Caption;
            // The inner warning keeps adding up, so it is cleared per table and moved over below.
            ExcelExport.WarningMessage = null;
            ExcelExport.StartExport();
            if (ScriptingContext != null)
                isDataSourceUsed = ScriptingContext.IsTablenameUsed;

            // If the script did not use the table name, the caption is worked into the file name
            // so that tables do not overwrite each other's files.
            if (!isDataSourceUsed)
                ExcelExport.CurrentFilename = TextDataExport.GenerateFilename(UrlPath.GetDirectoryName(ExcelExport.CurrentFilename), Extension, UrlPath.GetFileName(ExcelExport.CurrentFilename), dataSource.Caption);

            try
            {
                // An IOException from the path check or the export is caught below. It adds one
                // error line naming the file, and the next table still gets exported.
                ExcelExport.CurrentFilename.ThrowIfPathTooLong();
                ExcelExport.DoExport(dataSource);
                ExcelExport.EndExport();
            }
            catch (IOException)
            {
                if (string.IsNullOrEmpty(WarningMessage))
                    WarningMessage = "";
                WarningMessage += string.Format(Resources.ErrCreatingFile + Environment.NewLine, ExcelExport.CurrentFilename);
            }
            if (!string.IsNullOrEmpty(ExcelExport.WarningMessage))
                WarningMessage += ExcelExport.WarningMessage;
        }

        /// <summary>
        /// In folder mode each table's workbook was already finished in DoExport, so nothing is
        /// left to end.
        /// </summary>
        public void EndExport()
        {
            if (FilenameType == DataExportProviderFilenameType.File)
                ExcelExport.EndExport();
        }

        public Common.Interfaces.ProgressReporter ProgressReporter { get => ExcelExport.ProgressReporter; set => ExcelExport.ProgressReporter = value; }

        /// <summary>
        /// Raising the events again with this object as sender lets handlers attached by the
        /// command see the wrapper rather than the inner exporter.
        /// </summary>
        private void ExcelExport_QueryFilename(object sender, QueryFilenameEventArgs e)
        {
            if (QueryFilename != null)
                QueryFilename(this, e);
        }
        private void ExcelExport_FileCreated(object sender, FileCreatedEventArgs e)
        {
            if (FileCreated != null)
                FileCreated(this, e);
        }
    }
}
