/*
 * Exports a map view to PDF in two stages. First the base XPS export writes a temporary XPS file;
 * then an external converter executable runs as a child process and turns it into a temporary PDF.
 * In synchronous mode, a successful PDF is copied to the target through the file manager's
 * local-copy upload, and failures become a retry prompt or an exception. In asynchronous mode, a
 * background thread runs only the conversion and its result is discarded. The converter path is
 * resolved once and cached in a static field, and a converter found on a network share is first
 * mirrored into the local temp folder.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using BriveVik.Common;
using BriveVik.Common.IO;
using BriveVik.Common.IO.FileProviders;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using BriveVik.Common.UIElements;
using BriveVik.Common.UIServices;
using BriveVik.Drawing;
using BriveVik.Export.ImageFormats;
using static BriveVik.WinApi.Win32;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Controls.MapViewHelper.ExportFormats {
    public class XPSPdfVerydocExportFormat : XPSExportFormat {
        /// <summary>
        /// Public and writable, so its value at construction time is the caption the parameterless
        /// constructor hands to the base class.
        /// </summary>
        public static string DefaultCaption = XPSExportResources.PDF_Format;

        /// <summary>
        /// Relative path that GetConverterExePath joins to Application.StartupPath when the
        /// registry names no converter.
        /// </summary>
        private static string ConverterExeFileName =
            System.IO.Path.Combine( "resources", "xps2pdf", "xps2pdf.exe" );

        /// <summary>
        /// Sent after the "-$" switch as the last converter argument, and masked as "***" before
        /// the command line is traced.
        /// </summary>
        private static string VeryDocLicenseKey = "YOUR_VERYDOC_LICENSE_KEY";
        /// <summary>
        /// Labels under which the performance monitor times the XPS stage and the conversion stage.
        /// </summary>
        private const string PerfActionXpsExport = "Erzeugen der XPS-Datei";
        private const string PerfActionXpsPdfConversion = "Umwandeln in PDF";
        /// <summary>
        /// Filled by the first GetConverterExePath call and then returned as-is, so later registry
        /// or file changes take effect only in a new process.
        /// </summary>
        private static string _ConverterExePath = null;

        public XPSPdfVerydocExportFormat()
            : this( Drawing.Factories.Instance ) {
        }

        public XPSPdfVerydocExportFormat( IDrawingFactory fact )
            : base( fact, DefaultCaption ) {
            // Set before Filter because the filter text reads it twice, giving "<label>
            // (*.pdf)|*.pdf".
            base.DefaultExtension = ".pdf";
            Filter = string.Format(
                "{0} (*{1})|*{2}",
                XPSExportResources.Pdf_Dokumente,
                DefaultExtension,
                DefaultExtension );
        }

        /// <summary>
        /// Reading this calls GetConverterExePath, so the first check may already copy the
        /// converter into the temp folder.
        /// </summary>
        public override bool Available => base.Available && System.IO.File.Exists( GetConverterExePath() );

        /// <summary>
        /// Temp paths and PDF metadata for one export; it travels to the worker thread boxed as the
        /// thread's start argument.
        /// </summary>
        private struct ExportFilenames {
            public string XpsFilename { get; set; }

            public string PdfFilename { get; set; }

            public string Creator { get; set; }

            public string Title { get; set; }

            public string Subject { get; set; }

            public string Author { get; set; }
        }

        public override void SaveToFile(
            SaveImageToFileEventArgs argsPdfFilename ) {
            ExportFilenames ef = new ExportFilenames();
            // A missing metadata value becomes an empty string, which reaches the converter as an
            // empty quoted argument.
            object metaValue = RequestMetaInformation( ImageMetaInformationEventArgs.ImageMetaInformationTypes.Creator );
            ef.Creator = ( metaValue == null ) ? String.Empty : metaValue.ToString();
            metaValue = RequestMetaInformation( ImageMetaInformationEventArgs.ImageMetaInformationTypes.Title );
            ef.Title = ( metaValue == null ) ? String.Empty : metaValue.ToString();
            metaValue = RequestMetaInformation( ImageMetaInformationEventArgs.ImageMetaInformationTypes.Subject );
            ef.Subject = ( metaValue == null ) ? String.Empty : metaValue.ToString();
            metaValue = RequestMetaInformation( ImageMetaInformationEventArgs.ImageMetaInformationTypes.Author );
            ef.Author = ( metaValue == null ) ? String.Empty : metaValue.ToString();

            ef.PdfFilename = FileCopyManager.GenerateAndRegisterTempFile( "tmp.pdf", false );
            ef.XpsFilename = FileCopyManager.GenerateAndRegisterTempFile( "tmp.xps", false );

            PerformanceMonitor pmon = PerformanceMonitor;

            pmon?.BeginAction( PerfActionXpsExport );
            // The base export writes to the temporary XPS path instead of the requested PDF path.
            SaveImageToFileEventArgs arg =
                SaveImageToFileEventArgs.ReplaceFilename( argsPdfFilename, ef.XpsFilename );
            base.SaveToFile( arg );
            pmon?.EndAction( PerfActionXpsExport );

            // Any existing file at the target path is removed before conversion, whatever the
            // conversion result turns out to be.
            if ( System.IO.File.Exists( argsPdfFilename.Filename ) )
                System.IO.File.Delete( argsPdfFilename.Filename );

            // The worker thread is a background thread and its result is dropped, so the retry
            // prompt, the copy to the target and the exceptions below apply only to the
            // synchronous branch.
            if ( Asynchronous ) {
                Thread th = new Thread( ConvertXpsToPdfIgnoreResult );
                th.Priority = ThreadPriority.AboveNormal;
                th.IsBackground = true;
                th.Start( ef );
            } else {
                ConvertXpsToPdfResults res = ConvertXpsToPdfResults.Success;
                DlgResult retry;
                // Only PdfConversionError can repeat the loop. Every other result leaves it at
                // once, and without an interactive window and a message box service retry stays
                // Cancel.
                do {
                    pmon?.BeginAction( PerfActionXpsPdfConversion );
                    res = ConvertXpsToPdf( ef );
                    pmon?.EndAction( PerfActionXpsPdfConversion );
                    if ( res != ConvertXpsToPdfResults.PdfConversionError )
                        break;

                    retry = DlgResult.Cancel;
                    IWindow wnd = GlobalConfig.UserInteractive ? ServiceProvider.GetService<IWindow>() : null;
                    IMessageBox mbox = ServiceProvider.GetService<IMessageBox>();
                    if ( wnd != null && mbox != null ) {
                        string msg = string.Format(
                            XPSExportResources.ErrConvert,
                            ef.XpsFilename,
                            ef.PdfFilename );
                        retry = mbox.ShowMessageBox(
                            wnd,
                            msg,
                            Application.ProductName,
                            MBButtons.RetryCancel,
                            MBIcon.Warning );
                    }
                } while ( retry == DlgResult.Retry );

                // Order matters: StartUploadLocalCopy supplies the local file that the PDF is
                // copied into, the upload is awaited modally, and only then is the upload ended.
                if ( res == ConvertXpsToPdfResults.Success ) {
                    FileProviderArgs a = new FileProviderArgs( argsPdfFilename.Filename, ServiceProvider.GetService<IWindow>() ) { DeleteLocalCopyAfterReset = true };
                    var pinfo = FileManager.Instance.StartUploadLocalCopy( a );
                    File.Copy( ef.PdfFilename, pinfo.LocalFilename );
                    System.Threading.Tasks.TaskExtensionsWf.WaitModal( FileManager.Instance.UploadLocalCopyAsync( a ) );
                    FileManager.Instance.EndUploadLocalCopy( a );
                }

                // Every non-success result throws here, so the XPS temp file is deleted only after
                // a successful conversion and upload.
                if ( res == ConvertXpsToPdfResults.XpsNotProduced ) {
                    throw new Exception(
                        string.Format( XPSExportResources.ErrXPSProduce, ef.XpsFilename ) );
                } else if ( res == ConvertXpsToPdfResults.XpsNotReadable ) {
                    throw new Exception(
                        string.Format( XPSExportResources.ErrXPSRead, ef.XpsFilename ) );
                } else if ( res == ConvertXpsToPdfResults.PdfCreationNotFinished ) {
                    throw new Exception(
                        string.Format( XPSExportResources.ErrXPSConvert, ef.XpsFilename, ef.PdfFilename ) );
                } else if ( res == ConvertXpsToPdfResults.PdfConversionError ) {
                    string msg = string.Format( XPSExportResources.ErrXPSConvert2, ef.XpsFilename, ef.PdfFilename );
                    // When the converter itself lies on a network path, the message also names its
                    // folder.
                    if ( Shlwapi.PathIsUNC( GetConverterExePath() ) )
                        msg += string.Format(
                            XPSExportResources.ErrXPSUnc,
                            System.IO.Path.GetDirectoryName( GetConverterExePath() ) );
                    throw new Exception( msg );
                }

                File.Delete( ef.XpsFilename );
            }
        }

        /// <summary>
        /// Results of ConvertXpsToPdf; only PdfConversionError offers the user a retry.
        /// </summary>
        public enum ConvertXpsToPdfResults {
            Success = 0,

            XpsNotProduced = 1,

            XpsNotReadable = 2,

            PdfCreationNotFinished = 3,

            PdfConversionError = 4
        }

        /// <summary>
        /// Resolves the path in this order: the cached value, then the registry value
        /// Settings/Xps2PdfPath, then the default under the startup folder. A default on a network
        /// share is replaced by a copy under "&lt;temp&gt;\xps2pdf" when that copy can be made.
        /// </summary>
        private static string GetConverterExePath() {
            if ( !string.IsNullOrEmpty( _ConverterExePath ) )
                return _ConverterExePath;

            string p = BriveVik.Common.Registry.Registry.Default.ReadValue(
                                    "Settings",
                                    "Xps2PdfPath",
                                    ( string )null );
            // A registry path is taken without checking that the file exists. An empty value is
            // not cached, because the cache test above treats empty as unset.
            if ( p != null ) {
                _ConverterExePath = p;
                return _ConverterExePath;
            }
            string path = System.IO.Path.Combine( Application.StartupPath, ConverterExeFileName );
            try {
                if ( Shlwapi.PathIsUNC( path )
                                    && System.IO.File.Exists( path ) ) {
                    string fn = System.IO.Path.GetFileName( path );
                    string dir = System.IO.Path.GetDirectoryName( path );
                    string localConverterDir = System.IO.Path.Combine( System.IO.Path.GetTempPath(), "xps2pdf" );
                    string localConverterPath = System.IO.Path.Combine( localConverterDir, fn );
                    // A copy left by an earlier run is reused only if its FileVersion string
                    // equals that of the network original; any difference forces a fresh copy.
                    if ( System.IO.File.Exists( localConverterPath ) ) {
                        FileVersionInfo fvit = FileVersionInfo.GetVersionInfo( path );
                        FileVersionInfo fvil = FileVersionInfo.GetVersionInfo( localConverterPath );
                        if ( fvit.FileVersion == fvil.FileVersion ) {
                            _ConverterExePath = localConverterPath;
                            return _ConverterExePath;
                        }
                    }
                    // The whole local folder is deleted and rebuilt, and every file directly in
                    // the converter's folder is copied, not just the executable.
                    if ( System.IO.Directory.Exists( localConverterDir ) )
                        System.IO.Directory.Delete( localConverterDir, true );

                    System.IO.Directory.CreateDirectory( localConverterDir );

                    string[] exeFiles = System.IO.Directory.GetFiles( dir );
                    foreach ( string srcPath in exeFiles ) {
                        string trgPath = System.IO.Path.Combine( localConverterDir, System.IO.Path.GetFileName( srcPath ) );
                        if ( !System.IO.File.Exists( trgPath ) )
                            System.IO.File.Copy( srcPath, trgPath );
                    }

                    // If the executable did not arrive in the local folder, control falls through
                    // and the network path is used.
                    if ( System.IO.File.Exists( localConverterPath ) ) {
                        _ConverterExePath = localConverterPath;
                        return _ConverterExePath;
                    }
                }
            } catch (Exception ex) {
                // Any failure while mirroring is reported and the network path is used instead.
                TraceHelper.TraceAndReportError( ex );
            }
            // Cached even if the file does not exist; Available then reports false.
            _ConverterExePath = path;
            return _ConverterExePath;
        }

        /// <summary>
        /// Collects the converter's stderr lines, which arrive as events on another thread, hence
        /// the concurrent bag.
        /// </summary>
        private class _ProcessErrorOutput {
            #region Member

            private ConcurrentBag<string> _events = new ConcurrentBag<string>();

            #endregion

            public void OnProcessErrorOutput( object sender, DataReceivedEventArgs outline ) {
                // A null Data value marks the end of the stream and is not stored.
                if ( outline?.Data != null )
                    _events.Add( outline.Data );
            }

            /// <summary>
            /// Returns null when nothing arrived, otherwise each stored line followed by a line
            /// break.
            /// </summary>
            public string GetErrors() {
                if (_events.Count == 0)
                    return null;
                StringBuilder result = new StringBuilder();
                foreach ( string part in _events ) {
                    result.AppendLine( part );
                }
                return result.ToString();
            }
        }

        /// <summary>
        /// Escapes a value for the inside of a double-quoted Windows command-line argument.
        /// Backslashes directly before a quote are doubled plus one, and trailing backslashes are
        /// doubled so the closing quote stays a quote. Example: a\"b becomes a\\\"b, and C:\dir\
        /// becomes C:\dir\\. Null or empty input comes back unchanged.
        /// </summary>
        private static string EscapeArgument( string value ) {
            if ( string.IsNullOrEmpty( value ) )
                return value;
            StringBuilder result = new StringBuilder();
            int backslashes = 0;
            foreach ( char ch in value ) {
                if ( ch == '\\' ) {
                    backslashes++;
                    continue;
                }
                if ( ch == '"' )
                    result.Append( '\\', backslashes * 2 + 1 );
                else
                    result.Append( '\\', backslashes );
                backslashes = 0;
                result.Append( ch );
            }
            result.Append( '\\', backslashes * 2 );
            return result.ToString();
        }

        /// <summary>
        /// Builds the switches with their quoted values, then the quoted XPS input path, the PDF
        /// output path and "-$" followed by the key.
        /// </summary>
        private static string GetArguments( ExportFilenames ef ) {
            return "-producer \"" + EscapeArgument( ef.Creator ) + "\" -creator \"" +
                   EscapeArgument( ef.Creator ) + "\" -subject \"" + EscapeArgument( ef.Subject ) + "\" -title \"" +
                   EscapeArgument( ef.Title ) + "\" -author \"" + EscapeArgument( ef.Author ) +
                   "\" \"" + EscapeArgument( ef.XpsFilename ) + "\" \"" + EscapeArgument( ef.PdfFilename ) + "\" \"-$\" \"" +
                   VeryDocLicenseKey + "\"";
        }

        [System.STAThread]
        private static ConvertXpsToPdfResults ConvertXpsToPdf( object exportFilenames ) {
            ExportFilenames ef = (ExportFilenames)exportFilenames;         

            if ( !PrinterBasedExportFormat.WaitUntilFileProduced( ef.XpsFilename, 120000, 500 ) )
                return ConvertXpsToPdfResults.XpsNotProduced;

            // Checked again after the wait, which returns XpsNotProduced when the file is still
            // missing.
            if ( !System.IO.File.Exists( ef.XpsFilename ) )
                return ConvertXpsToPdfResults.XpsNotProduced;

            // Möglichkeit von Lesefehlern---- Wartezeit wegen if (Windows-Dienst-Auslagerung des XPS-Dokuments
            if ( !PrinterBasedExportFormat.WaitUntilCanReadFile( ef.XpsFilename, 6000, 1000 ) )
                return ConvertXpsToPdfResults.XpsNotReadable;

            Process p = new Process();
            p.StartInfo.CreateNoWindow = true;
            // Shell execution stays off because stream redirection requires it. The working
            // directory is the converter's own folder.
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            p.StartInfo.FileName = GetConverterExePath();
            p.StartInfo.WorkingDirectory = System.IO.Path.GetDirectoryName( p.StartInfo.FileName );
            p.StartInfo.Arguments = GetArguments( ef ); // Exe-Datei mit Parameter

            // Stdout is read synchronously and stderr through events, so neither full pipe can
            // block the other.
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.RedirectStandardError = true;
            _ProcessErrorOutput poGetResult = new _ProcessErrorOutput();
            p.ErrorDataReceived += poGetResult.OnProcessErrorOutput;

            Trace.TraceInformation( p.StartInfo.FileName + " " + p.StartInfo.Arguments.Replace( VeryDocLicenseKey, "***" ) );
            Trace.TraceInformation( $"UseShellExecute: {p.StartInfo.UseShellExecute}" );
            Trace.TraceInformation( "WorkingDirectory: " + p.StartInfo.WorkingDirectory );

            p.Start();
            // Asynchronous stderr reading can only begin after Start.
            p.BeginErrorReadLine();
            string output = null;
            try {
                // This blocks until the converter closes its stdout, so the timed wait below only
                // starts afterwards.
                output = p.StandardOutput.ReadToEnd();
            } catch (Exception ex) {
                TraceHelper.TraceAndReportError( ex );
            }
            try {
                // darauf warten, dass der Prozess beendet wird//auf 120 Sekunden warten
                if ( p.WaitForExit( 120000 ) ) {
                    // Waits until the asynchronous error stream has been read to the end.
                    p.WaitForExit();
                    // Exit code 0 counts as success; any other code is traced and becomes
                    // PdfConversionError.
                    if ( p.ExitCode == 0 ) {
                        // die Konvertierung erfolgreich
                        return ConvertXpsToPdfResults.Success;
                    } else {
                        Trace.TraceInformation( $"xps2pdf Exit-Code: {p.ExitCode}" );
                        // das .pdf-Dokument wurde nicht erzeugt
                        return ConvertXpsToPdfResults.PdfConversionError;
                    }
                } else { // Zeitüberschreitung bei der Konvertierung
                    try {
                        // A failed Kill is only reported; the result is still
                        // PdfCreationNotFinished.
                        p.Kill();
                    } catch ( Exception ex ) {
                        TraceHelper.TraceAndReportError( ex );
                    }
                    return ConvertXpsToPdfResults.PdfCreationNotFinished;
                }
            } finally {
                // Runs on every return: it traces stdout and collected stderr, detaches the
                // handler and disposes the process.
                if ( !string.IsNullOrEmpty( output ) )
                    Trace.TraceInformation( "Output from xps2pdf:\n" + output.Trim() );
                else
                    Trace.TraceInformation( "Output from xps2pdf:\n(No Output))" );
                p.ErrorDataReceived -= poGetResult.OnProcessErrorOutput;

                string errors = poGetResult.GetErrors();
                if ( !string.IsNullOrEmpty( errors ) )
                    Trace.TraceError( "Errors from xps2pdf:\n" + errors );
                p.Dispose();
            }
        }

        [STAThread]
        private static void ConvertXpsToPdfIgnoreResult( object exportFilenames ) {
            ConvertXpsToPdf( exportFilenames );
        }
    }
}
