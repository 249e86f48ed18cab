/*
 * Lets the user export document tables, or a report that exports tables, through a wizard, then
 * runs the export with the provider chosen there. OnExecute alternates ShowUI and DoExport: ShowUI
 * fills the shared Settings object, and on OK writes folder and filename into the selected
 * provider. DoExport then drives that provider. If the export fails and UI is allowed, the wizard
 * opens again with the same Settings, so earlier choices and the earlier provider instance carry
 * over. Report exports go through ReportDataOutput, with filename event handlers attached to the
 * provider only while the export runs.
 */
using C1.C1Excel;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Controls.Wizard.Special;
using BriveVik.Common.Interfaces;
using BriveVik.Common.IO;
using BriveVik.Common.Logging;
using static BriveVik.Common.Resources;
using BriveVik.Common.Strings;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Scripting.UI;
using BriveVik.Data.Providers.Export;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Scripting.Export;
using BriveVik.Easymap.App.UIDescriptors;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Easymap.MSOfficeInterop;
using BriveVik.Easymap.MSOfficeInterop.DataExport.UI;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;


namespace BriveVik.Easymap.MSOfficeInterop.DataExport
{
    public class CommandExportData : Command
    {
        private DataExportSettings m_settings;

        public EMDocument Document;

        public CommandExportData()
        {
        }

        public DataExportSettings Settings
        {
            get
            {
                return m_settings;
            }
            set
            {
                m_settings = value;
            }
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
            // Enabled only when the document has at least one table-exporting report or at least
            // one data source; these calls dereference Document, so they run only when it is set.
            bool hasDataSource = Document != null && (GetDataReports().FirstOrDefault() != null || GetDataSources().FirstOrDefault() != null);
            Enabled = Document != null & hasDataSource;
            Visible = true;
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            // Settings is created on first run and then kept, so later runs of the command start
            // from the previous choices.
            if (Settings == null)
                Settings = new DataExportSettings();
            base.OnExecute(executeArgs);
            // Ends when the user cancels the wizard, when the export succeeds, or when it fails
            // and no UI is allowed. A failed export with UI allowed reopens the wizard.
            do
            {
                if (!ShowUI(executeArgs.GetParentWindow()))
                    return;
            } while (!DoExport(executeArgs.GetParentWindow()) && executeArgs.AllowUI);
        }

        /// <summary>
        /// Only reports whose ExportsTable() is true are offered, because only those can feed the
        /// exporters as tables.
        /// </summary>
        private IEnumerable<ILTComponent> GetDataReports()
        {
            return
                from _rep in LTComponentHelper.FindByType<IReport>(Document.ReportsManager, false)
                where _rep.ExportsTable()
                select _rep;
        }

        /// <summary>
        /// Data sources come back ordered by SortedDataSources for the default table descriptor,
        /// and the wizard page shows them in that order.
        /// </summary>
        private IEnumerable<ILTComponent> GetDataSources()
        {
            return Document.DataSources.SortedDataSources(TableUIDescriptor.Default);
        }

        /// <summary>
        /// Set by ShowUI from the dialog result. A GotoPreviousPage request raised through
        /// PreviousUIRequested during the dialog is folded into it.
        /// </summary>
        public WizardNavigationOptions LastDialogResult { get; internal set; }

        private void PreviousUIRequested(object sender, EventArgs e)
        {
            LastDialogResult = WizardNavigationOptions.GotoPreviousPage;
        }

        private bool ShowUI(IWin32Window win32Window)
        {
            // Reset first so that a previous-page request from an earlier run is not carried into
            // this one.
            LastDialogResult = WizardNavigationOptions.Nothing;
            // No parent window means no UI. Returning true lets the export run with whatever
            // Settings already holds.
            if (win32Window == null)
                return true;

            // The current provider goes first so the wizard reuses that instance and its settings.
            // Missing providers are then added by exact type, so a subclass instance does not
            // count. Example: if Settings.Provider is an EMTextDataExport, the list becomes [that
            // instance, new EMMultiExcelDataExport].
            List<IDataExportProvider> providers = new List<IDataExportProvider>();
            if (Settings.Provider != null)
                providers.Add(Settings.Provider);
            if (providers.Where(p => p.GetType() == typeof(EMMultiExcelDataExport)).FirstOrDefault() == null)
                providers.Add(new EMMultiExcelDataExport(Document));
            if (providers.Where(p => p.GetType() == typeof(EMTextDataExport)).FirstOrDefault() == null)
                providers.Add(new EMTextDataExport(Document));

            PageDataExport2 pageExport = new PageDataExport2
            {
                Descriptor = TableUIDescriptor.Default,
                DataSources = GetDataSources(),
                Providers = providers,
                AvailableReports = GetDataReports(),
                CaptionXamlImageDefinition = Resources.datenexport,
                Settings = Settings,
                ReportsVisible = true,
                CanFinish = false,
            };

            DataExportWizardDialog dlg = new DataExportWizardDialog
            {
                WizardMode = WizardModes.PageOnly,
                Settings = Settings,
            };

            // The lambda reads dlg.Settings each time it is called, so filename macros see the
            // provider and report selected at that moment.
            FileSavePageWithScriptingMacros pageSave = new FileSavePageWithScriptingMacros
            {
                UseNewFolderDialogs = true,
                ScriptingContextProvider = new DefaultScriptingContextProvider(() => new DataExportScriptingContext(Document, dlg.Settings.Provider, dlg.Settings.Report as ReportComponent))
            };

            dlg.Pages.Add(pageExport);
            dlg.PageExport = pageExport;
            dlg.DefaultPath = Document.DocExportPath;
            dlg.DefaultFilename = Document.Title;
            // Without combined mode the wizard has a second, file-save page. In combined mode
            // there is only the export page, and the target comes from GetFilenameForProvider.
            if (!Settings.CombinedExportMode)
            {
                dlg.Pages.Add(pageSave);
                dlg.PageSave = pageSave;
                pageSave.CaptionImage = pageExport.CaptionImage;
            }

            DialogResult result;
            // In combined mode the export page itself finishes the wizard, and Finish takes the
            // Next button's caption. Every provider that supports it is switched to single files,
            // which makes EMMultiExcelDataExport report a Directory filename type.
            if (Settings.CombinedExportMode)
            {
                dlg.FinishButtonText = dlg.NextButton.Text;
                dlg.NextButton.Visible = false;
                pageExport.CanFinish = true;

                dlg.PreviousUIRequested += PreviousUIRequested;
                foreach (IDataExportProvider provider in providers)
                {
                    ISingleFilesProperty single_files = provider as ISingleFilesProperty;
                    if (single_files != null)
                        single_files.SingleFiles = true;
                }
            }

            result = dlg.ShowDialog(win32Window);
            if (result == DialogResult.OK)
            {
                if (!Settings.CombinedExportMode)
                {
                    // The full path from the save page is split into folder and file name on the
                    // provider.
                    Settings.Filename = pageSave.Filename;
                    Settings.Provider.Folder = UrlPath.GetDirectoryName(Settings.Filename);
                    Settings.Provider.Filename = UrlPath.GetFileName(Settings.Filename);
                }
                else
                {
                    // The provider's filename type decides whether the resolved path is split into
                    // folder plus file, or used as the folder with the document title plus default
                    // extension as the file name.
                    string filename = GetFilenameForProvider();

                    if (Settings.Provider.FilenameType == DataExportProviderFilenameType.File)
                    {
                        Settings.Provider.Filename = UrlPath.GetFileName(filename);
                        Settings.Provider.Folder = UrlPath.GetDirectoryName(filename);
                    }

                    if (Settings.Provider.FilenameType == DataExportProviderFilenameType.Directory)
                    {
                        Settings.Provider.Folder = filename;
                        Settings.Provider.Filename = Document.Title + Settings.Provider.DefaultExtension;
                    }
                }
                // The path the dialog last used is stored back on the document and becomes the
                // default next time.
                if (!string.IsNullOrEmpty(dlg.DefaultPath))
                    Document.DocExportPath = dlg.DefaultPath;
            }

            // Passing whether a previous-page request was seen lets the conversion return
            // GotoPreviousPage rather than a plain cancel.
            LastDialogResult = result.ToWizardNavigationOptions(LastDialogResult == WizardNavigationOptions.GotoPreviousPage);
            return result == DialogResult.OK;
        }

        /// <summary>
        /// Returns the first filter part that starts with "*.", without the '*', or null if there
        /// is none. Example: "Excel|*.xlsx" gives ".xlsx".
        /// </summary>
        private static string GetExtensionFromFilter(string s)
        {
            return (
                from part in s.Split('|')
                where part.StartsWith("*.")
                select part.Substring(1)).FirstOrDefault();
        }

        /// <summary>
        /// Resolves Settings.Filename against the provider's filename type. An extension is
        /// detected by comparing the name with and without it. A Directory provider given
        /// "C:\out\data.csv" gets "C:\out". A File provider given the extensionless "C:\out\exp"
        /// treats it as a folder and gets "C:\out\exp\Sales.xlsx" for a report captioned "Sales".
        /// All other cases return the path unchanged.
        /// </summary>
        private string GetFilenameForProvider()
        {
            var filenametype = Settings.Provider.FilenameType;
            bool has_extension = UrlPath.GetFileName(Settings.Filename) != UrlPath.GetFileNameWithoutExtension(Settings.Filename);

            // Without a report, a fixed fallback name is used. Characters not allowed in file
            // names are replaced with "_".
            string exportname = 
                Settings.Report != null ? Settings.Report.Caption : "Datenexport";
            exportname = exportname.ReplaceInvalidCharactersFilenameWithoutPathOnly("_");

            if (filenametype == DataExportProviderFilenameType.Directory && has_extension)
                return UrlPath.GetDirectoryName(Settings.Filename);

            if (filenametype == DataExportProviderFilenameType.File && !has_extension)
                return UrlPath.Combine(Settings.Filename, exportname + GetExtensionFromFilter(Settings.Provider.Filter));

            return Settings.Filename;
        }

        private bool DoExport(IWin32Window win32Window)
        {
            try
            {
                // A missing file name, or one ending in "." (such as "result." when no extension
                // was added), is rejected before any work starts. The general catch below reports
                // it, and the wizard can reopen.
                if (Settings.Provider.FilenameType == DataExportProviderFilenameType.File)
                {
                    if (string.IsNullOrEmpty(Settings.Provider.Filename) || Settings.Provider.Filename.EndsWith("."))
                    {
                        throw new InvalidOperationException(string.Format("{0}: {1}{2}{3}",
                            Resources.InvalidFilename, Settings.Provider.Folder, Path.DirectorySeparatorChar, Settings.Provider.Filename));
                    }
                }
                // The progress window stays up for the whole export. Cancelling it ends up in the
                // ProgressCanceledException handler, which only traces the error.
                using (new System.Windows.Forms.Progress(win32Window, Resources.ExportDaten2))
                {
                    // A fresh context with filename normalization is given to the provider for
                    // this run. It is disposed and detached in the finally, so the reused provider
                    // never keeps a disposed context.
                    Settings.Provider.ScriptingContext = new DataExportScriptingContext(Document, Settings.Provider, Settings.Report as ReportComponent)
                    {
                        NormalizeFilenames = true,
                    };

                    try
                    {
                        if (Settings.Report != null)
                        {
                            // Begin and End bracket the report output. The report is turned into
                            // data sources, and its table count and subdirectories are handed to
                            // RequestReportOutputFilename, which answers the provider's filename
                            // queries and tracks created files.
                            ReportDataOutput reportOutput = new ReportDataOutput(Document, Settings.Report as IReport);
                            reportOutput.Begin();
                            var reports = reportOutput.GetReportAsDataSources();
                            int exportedTableCount = reportOutput.GetExportedDataSourceCount();
                            RequestReportOutputFilename request_filename = new RequestReportOutputFilename();
                            request_filename.ExportedTableCount = exportedTableCount;
                            request_filename.SubDirs = reportOutput.GetReportSubdirectories().ToArray();
                            // These handlers are attached to a provider that outlives this run.
                            // The finally removes them so repeated exports do not pile up
                            // handlers.
                            Settings.Provider.QueryFilename += request_filename.HandleQueryFilename;
                            Settings.Provider.FileCreated += request_filename.HandleFileCreated;
                            try
                            {
                                Document.ExportData(Settings.Provider, reports);
                                // Copies prepared while files were being created run only after
                                // the whole export has finished.
                                if (request_filename.FileCopyCreator != null)
                                    request_filename.FileCopyCreator.Execute();
                            }
                            finally
                            {
                                Settings.Provider.FileCreated -= request_filename.HandleFileCreated;
                                Settings.Provider.QueryFilename -= request_filename.HandleQueryFilename;
                                reportOutput.End();
                            }
                        }
                        else
                            Document.ExportData(Settings.Provider, DataSourceProvider.ToProviderEnum(Settings.DataSources));
                    }
                    finally
                    {
                        Settings.Provider.ScriptingContext.Dispose();
                        Settings.Provider.ScriptingContext = null;
                    }
                }
                // Warnings collected by the provider are shown after the progress window closes.
                // They do not fail the export.
                if (!string.IsNullOrEmpty(Settings.Provider.WarningMessage))
                {
                    string msg = string.Format(Resources.WarningExportData, Settings.Provider.WarningMessage);
                    MessageBox.Show(win32Window, msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                // The result is opened only if the user asked for it and the provider reports a
                // usable result.
                if (Settings.ShowResult && Settings.Provider.HasValidResult)
                    Settings.Provider.OpenExportResult(win32Window);
            }
            catch (ProgressCanceledException ex)
            {
                TraceHelper.TraceError(ex, true);
                return false;
            }
            catch (Exception ex)
            {
                // Any other failure is shown to the user, and false sends the command loop back to
                // the wizard if UI is allowed.
                TraceHelper.DisplayError( win32Window.ToIWindow(), ex, Resources.ErrDataExport, true, true);
                return false;
            }
            return true;
        }

        private void Provider_FileCreated(object sender, FileCreatedEventArgs e)
        {

        }
    }
}
