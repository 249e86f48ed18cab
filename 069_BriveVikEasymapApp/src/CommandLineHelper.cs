/*
 * Runs command-line requests against the open documents. ExecutePackedCommandLine splits a packed
 * line, switches to the sender's working directory and passes each command, and each flag that
 * names a registered handler, to the application with its ';'-separated parameters. The handlers
 * then use GetParam and CheckParams to read and validate their parameters. They use FindDoc to
 * choose a document, and they report bad input as CommandLineParamException, which the runner
 * turns into return code 666. The other help and built-in command handlers also live here.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using BriveVik.Classify;
using BriveVik.Classify.WinForms.UI.EditCtrlCommands;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Common;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App
{
    /// <summary>
    /// Gemeinsame Hilfen der Kommandozeilen-Befehle (Parameter lesen und prüfen, Dokument
    /// suchen) und die eingebauten Befehle open, close, save, export, datarefresh und settext.
    /// </summary>
    public static class CommandLineHelper
    {
        #region Parameter
        /// <summary>
        /// Liefert den Parameter am Index (nullbasiert) oder den Vorgabewert.
        /// </summary>
        public static string GetParam(string[] commandParams, int index, string _default)
        {
            // An empty string counts as missing. For example, GetParam(["a", ""], 1, "x") returns
            // "x", and so does any index outside 0..Length-1.
            if (commandParams == null || index < 0 || index >= commandParams.Length || string.IsNullOrEmpty(commandParams[index]))
            {
                return _default;
            }
            return commandParams[index];
        }

        /// <summary>
        /// Liefert den Parameter am Index als Zahl oder den Vorgabewert; keine Zahl löst eine
        /// CommandLineParamException aus.
        /// </summary>
        public static int GetParam(string[] commandParams, int index, int _default)
        {
            // A missing or empty parameter gives the default. Only a non-empty, non-numeric value
            // throws. For example, "12" gives 12, "" gives the default, and "12a" throws.
            string s = GetParam(commandParams, index, (string)null);
            if (s == null)
            {
                return _default;
            }
            if (!int.TryParse(s, out int value))
            {
                throw new CommandLineParamException(string.Format(CommandLineHelper_Resources.Cmd0ConversionError, s));
            }
            return value;
        }

        /// <summary>
        /// Prüft die Anzahl der Parameter.
        /// </summary>
        public static void CheckParams(string[] commandParams, int minParams, int maxParams, string commandName)
        {
            // A null array counts as zero parameters, so a command with minParams 0 accepts it.
            int count = commandParams?.Length ?? 0;
            if (count < minParams || count > maxParams)
            {
                throw new CommandLineParamException(string.Format(CommandLineHelper_Resources.FalscheAnzahlParameter, commandName, minParams, maxParams));
            }
        }

        /// <summary>
        /// Sucht ein offenes Dokument nach Dateiname, Name oder Titel; ohne Namen das zuletzt
        /// aktivierte Dokument. Liefert null, wenn keines passt.
        /// </summary>
        public static EMDocument FindDoc(string docname)
        {
            EMApplication app = EMApplication.Current;
            if (app == null || app.Documents.Count == 0)
            {
                return null;
            }
            // Without a name, the last entry of Documents is used.
            if (string.IsNullOrEmpty(docname))
            {
                return app.Documents[app.Documents.Count - 1];
            }
            // A file-name match through IsOpenDocument wins first. After that, the first document
            // whose Name or Title equals docname, ignoring case, is returned.
            EMDocument doc = app.IsOpenDocument(docname, false, false);
            if (doc != null)
            {
                return doc;
            }
            return app.Documents.FirstOrDefault(d =>
                string.Equals(d.Name, docname, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(d.Title, docname, StringComparison.OrdinalIgnoreCase));
        }
        #endregion

        #region Ausführen
        /// <summary>
        /// Führt eine gepackte Kommandozeile aus (Verzeichnis, Flags und Befehlspaare durch
        /// Tabulatoren getrennt, wie CommandLineParams.PackCommandLine sie liefert): zuerst die
        /// Befehlspaare (z.B. open einer einzeln angegebenen Datei), dann die Flags, die einen
        /// registrierten Befehl nennen (/export:&lt;Datei&gt;;&lt;Blatt&gt;). Die Parameter eines Befehls sind
        /// durch ';' getrennt, '"' fasst zusammen. Liefert 1 bei Erfolg, 666 bei einem falschen
        /// Befehl oder Parameter (der Aufrufer zeigt die Hilfe), sonst 0.
        /// </summary>
        public static uint ExecutePackedCommandLine(string commandLine)
        {
            EMApplication app = EMApplication.Current;
            if (app == null || string.IsNullOrEmpty(commandLine))
            {
                return 0;
            }
            // The packed line is split on tabs into the directory, flags and command pairs that
            // CommandLineParams parses.
            CommandLineParams prms = CommandLineParams.FromCommandLine(commandLine.Split('\t'));
            if (!prms.Valid)
            {
                return 666;
            }
            // Remembered so that the finally block restores the process working directory whatever
            // happens.
            string currentDirectory = Environment.CurrentDirectory;
            try
            {
                // Relative file names are meant relative to the sender's directory.
                if (Directory.Exists(prms.CurrentDirectory))
                {
                    Environment.CurrentDirectory = prms.CurrentDirectory;
                }
                // Command pairs run before flags, so an open given here has loaded the document
                // before a flag such as export uses it.
                foreach (var command in prms.Commands)
                {
                    app.ExecuteCommandLine(command.Key, SplitParams(command.Value));
                }
                foreach (var flag in prms.Flags)
                {
                    // Flags that name no registered handler are ignored here rather than treated
                    // as errors.
                    if (app.CommandLineHandlers.Contains(flag.Key))
                    {
                        app.ExecuteCommandLine(flag.Key, SplitParams(flag.Value));
                    }
                }
                // 1 is returned only if every command and flag ran without an exception.
                return 1;
            }
            catch (CommandLineParamException ex)
            {
                // Parameter errors give 666, so the caller can show the help.
                Console.WriteLine(ex.Message);
                TraceHelper.TraceError(ex, false);
                return 666;
            }
            catch (Exception ex)
            {
                // Any other failure gives 0 instead.
                Console.WriteLine(ex.Message);
                TraceHelper.TraceError(ex, true);
                return 0;
            }
            finally
            {
                Environment.CurrentDirectory = currentDirectory;
            }
        }

        private static string[] SplitParams(string value)
        {
            // An empty value gives no parameters, so CheckParams counts zero.
            if (string.IsNullOrEmpty(value))
            {
                return new string[0];
            }
            // Splits on ';' with '"' as the grouping character, then strips leading and trailing
            // quotes from each part. For example, "C:\a;b.emp";3 is meant to give C:\a;b.emp and
            // 3.
            return ParameterParser.Parse(value, new char[] { ';' }, new char[] { '"' }).Select(p => p.Trim('"')).ToArray();
        }
        #endregion

        #region Hilfe
        /// <summary>
        /// Schreibt die Hilfe aller registrierten Befehle (ohne interne) auf die Konsole.
        /// </summary>
        public static void WriteCommandLineHelp()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(EMApplication.ProductNameAndVersion);
            EMApplication app = EMApplication.Current;
            if (app != null)
            {
                // Entries are sorted by command key, and internal commands are left out.
                foreach (var entry in app.CommandLineHandlers.OrderBy(e => e.Key))
                {
                    if (entry.Value.InternalCommand)
                    {
                        continue;
                    }
                    string help = entry.Value.CommandLineHelp;
                    // Flag-style help is printed as given, even when it is empty. Other commands
                    // fall back to their key, so close with no help text prints /close.
                    sb.AppendLine(entry.Value.IsFlagCommandLineHelp ? "/" + help : "/" + (string.IsNullOrEmpty(help) ? entry.Key : help));
                }
            }
            Console.WriteLine(sb.ToString());
        }
        #endregion

        #region Befehle
        internal static void OpenHandler(object sender, EMCommandLineHandlerArgs args)
        {
            // Exactly one parameter, the file name, is required.
            args.CheckParams(1, 1, "open");
            string filename = args.GetParam(0);
            // Prompts are allowed only in an interactive session that is not a batch run. The file
            // name serves as both arguments of the moniker.
            EMDocument doc = EMApplication.Current.CreateDoc(
                new CreateEMDocumentArgs(EMDocument.CreateFileMoniker(filename, filename), GlobalConfig.UserInteractive && !GlobalConfig.BatchExecute), true);
            // A document that could not be loaded is reported as a parameter error, so the runner
            // returns 666.
            if (doc == null)
            {
                throw new CommandLineParamException(string.Format(CommandLineHelper_Resources.OpenDasDokument0KonnteNichtGeladenWerden, filename));
            }
        }

        internal static void CloseHandler(object sender, EMCommandLineHandlerArgs args)
        {
            args.CheckParams(0, 2, "close");
            string docName = args.GetParam(0);
            // The optional second parameter is an integer. Any non-zero value saves on close, 0 or
            // no value closes without saving, and non-numeric text throws.
            bool save = args.GetParam(1, 0) != 0;
            // A missing or empty name selects the last document through FindDoc.
            EMDocument doc = FindDoc(docName);
            if (doc == null)
            {
                throw new CommandLineParamException(string.Format(CommandLineHelper_Resources.CloseDokument0NichtGefunden, docName));
            }
            // A refused close, for example one the user cancels, is reported with the document
            // title.
            if (!EMApplication.Current.CloseDocument(doc, save))
            {
                throw new CommandLineParamException(string.Format(CommandLineHelper_Resources.CloseDokument0NichtGeschlossen, doc.Title));
            }
        }

        internal static void SaveHandler(object sender, EMCommandLineHandlerArgs args)
        {
            args.CheckParams(0, 2, "save");
            // Without a file name, the document's current Filename is kept.
            string filename = args.GetParam(0);
            string docName = args.GetParam(1);
            EMDocument doc = FindDoc(docName);
            if (doc == null)
            {
                throw new CommandLineParamException(string.Format(CommandLineHelper_Resources.SaveDokument0NichtGefunden, docName));
            }
            if (filename != null)
            {
                // Only invalid path characters are checked here. The name is assigned before Save
                // so that Save writes to it.
                if (filename.IndexOfAny(System.IO.Path.GetInvalidPathChars()) >= 0)
                {
                    throw new CommandLineParamException(CommandLineHelper_Resources.SaveDateinameUngueltig);
                }
                doc.Filename = filename;
            }
            doc.Save(false);
        }

        internal static void ExportHandler(object sender, EMCommandLineHandlerArgs args)
        {
            args.CheckParams(1, 5, "export");
            // Relative names resolve against the current directory, which ExecutePackedCommandLine
            // has set to the sender's directory.
            string filename = Path.GetFullPath(args.GetParam(0));
            string paperName = args.GetParam(1);
            // Defaults are a height of 1000 and 96 dpi. Non-numeric values throw through GetParam.
            int height = args.GetParam(2, 1000);
            int dpi = args.GetParam(3, 96);
            string docName = args.GetParam(4);
            EMDocument doc = FindDoc(docName);
            if (doc == null)
            {
                throw new CommandLineParamException(string.Format(CommandLineHelper_Resources.ExportDokument0NichtGefunden, docName));
            }
            // Without a page name, the first Paper object in the document is used. Otherwise a
            // named object is tried first, then the drawing surface of a map view whose caption
            // matches. Each failed cast falls through to null.
            WindowlessComponent paper = string.IsNullOrEmpty(paperName)
                ? doc.FindTypedObject(typeof(BriveVik.WindowlessComponents.Special.Predefined.Paper), false).FirstOrDefault() as WindowlessComponent
                : doc.FindNamedObject(paperName) as WindowlessComponent
                  ?? ((doc.NodeManager.Items.FindByCaptionLocal(paperName) as BriveVik.Easymap.Controls.MapView)?.MapContainer as BriveVik.WindowlessComponents.Special.Special.PaperBasedContainerCtrl)?.Zeichenflaeche;
            if (paper == null)
            {
                throw new CommandLineParamException(string.Format(CommandLineHelper_Resources.ExportBlatt0WurdeNichtGefunden, paperName));
            }
            doc.Export(filename, paper, height, dpi);
        }

        internal static void DataRefreshHandler(object sender, EMCommandLineHandlerArgs args)
        {
            // Takes at most one parameter, the document, which defaults to the last one.
            args.CheckParams(0, 1, "datarefresh");
            string docName = args.GetParam(0);
            EMDocument doc = FindDoc(docName);
            if (doc == null)
            {
                throw new CommandLineParamException(string.Format(CommandLineHelper_Resources.DataRefreshDokument0NichtGefunden, docName));
            }
            doc.DataRefresh(false);
        }

        internal static void SetTextHandler(object sender, EMCommandLineHandlerArgs args)
        {
            // Needs a caption and a text, and the document is optional. The text defaults to "",
            // so an empty value clears the element's text.
            args.CheckParams(2, 3, "settext");
            string caption = args.GetParam(0);
            string text = args.GetParam(1, string.Empty);
            string docName = args.GetParam(2);
            if (string.IsNullOrEmpty(caption))
            {
                throw new CommandLineParamException(CommandLineHelper_Resources.SetTextParameterCaptionUngueltig);
            }
            EMDocument doc = FindDoc(docName);
            if (doc == null)
            {
                throw new CommandLineParamException(string.Format(CommandLineHelper_Resources.SetTextDokument0NichtGefunden, docName));
            }
            ILTComponent element = doc.FindNamedObject(caption);
            // The element must expose a writable Text property through TypeDescriptor; a missing
            // element, property or setter gives the same error.
            PropertyDescriptor textProperty = element == null ? null : TypeDescriptor.GetProperties(element)["Text"];
            if (textProperty == null || textProperty.IsReadOnly)
            {
                throw new CommandLineParamException(string.Format(CommandLineHelper_Resources.SetTextTextelement0NichtGefunden, caption));
            }
            try
            {
                textProperty.SetValue(element, text);
            }
            catch (Exception ex)
            {
                // Setter failures are wrapped as parameter errors, so the runner returns 666 and
                // not 0.
                throw new CommandLineParamException(string.Format(CommandLineHelper_Resources.Cmd0ErrSetValue, "settext"), ex);
            }
        }

        /// <summary>
        /// print [Blatt] [Kartenmappe]: prints the named page (MapView), or all pages of the
        /// document when no page is named, on the current printer without a dialog.
        /// </summary>
        internal static void PrintHandler(object sender, EMCommandLineHandlerArgs args)
        {
            args.CheckParams(0, 2, "print");
            string pageName = args.GetParam(0);
            string docName = args.GetParam(1);
            EMDocument doc = FindDoc(docName);
            if (doc == null)
            {
                throw new CommandLineParamException(string.Format(CommandLineHelper_Resources.PrintDokument0NichtGefunden, docName));
            }
            BriveVik.Easymap.Controls.MapView mv = null;
            if (!string.IsNullOrEmpty(pageName))
            {
                // A named object is tried before a caption lookup in the node manager, and the
                // result must be a MapView. With no page name, mv stays null for Print.
                mv = (doc.FindNamedObject(pageName) ?? doc.NodeManager.Items.FindByCaptionLocal(pageName)) as BriveVik.Easymap.Controls.MapView;
                if (mv == null)
                {
                    throw new CommandLineParamException(string.Format(CommandLineHelper_Resources.PrintBlatt0NichtGefunden, pageName));
                }
            }
            doc.Print(mv, null, null);
        }
        /// <summary>
        /// setklassifizierung &lt;Analyse&gt; &lt;Datei&gt; [Nr] [Kartenmappe]: loads a saved
        /// classification file (as the classification editor's "load from file") into
        /// classification Nr (0 = the first) of the analysis named by caption or name.
        /// </summary>
        internal static void SetKlassifizierungHandler(object sender, EMCommandLineHandlerArgs args)
        {
            // Needs an analysis and a file; the index and the document are optional.
            args.CheckParams(2, 4, "setklassifizierung");
            string analysisName = args.GetParam(0);
            string filename = args.GetParam(1);
            // The index defaults to 0. A non-numeric value throws, and a negative one is rejected
            // below.
            int index = args.GetParam(2, 0);
            string docName = args.GetParam(3);
            if (string.IsNullOrEmpty(analysisName))
            {
                throw new CommandLineParamException(CommandLineHelper_Resources.SetKlassifizierungParameterAnalysennameUngueltig);
            }
            if (string.IsNullOrEmpty(filename))
            {
                throw new CommandLineParamException(CommandLineHelper_Resources.SetKlassifizierungParameterKlassifizierungUngueltig);
            }
            if (index < 0)
            {
                throw new CommandLineParamException(CommandLineHelper_Resources.SetKlassifizierungParameterKlassifizierungUngueltig2);
            }
            // The file is checked before any document lookup, so a missing file is reported even
            // when no document is open.
            if (!File.Exists(filename))
            {
                throw new CommandLineParamException(string.Format(CommandLineHelper_Resources.SetKlassifizierungDatei0NichtGefunden, filename));
            }
            EMDocument doc = FindDoc(docName);
            if (doc == null)
            {
                throw new CommandLineParamException(string.Format(CommandLineHelper_Resources.SetTextDokument0NichtGefunden, docName));
            }
            // A caption match takes precedence over a name match.
            IAnalysis analysis = (doc.FindObjectByCaption(analysisName) as IAnalysis) ?? (doc.FindNamedObject(analysisName) as IAnalysis);
            if (analysis == null)
            {
                throw new CommandLineParamException(string.Format(CommandLineHelper_Resources.SetKlassifizierungAnalyse0NichtGefunden, analysisName));
            }
            // Only analyses that provide a classified implementation can take a classification.
            IKlassifizierteAnalyseImplementation impl = (analysis as IKlassifizierteAnalyseImplementationProvider)?.AnalysisImplementation;
            if (impl == null)
            {
                throw new CommandLineParamException(CommandLineHelper_Resources.SetKlassifizierungDasSetzenDerKlassifizierungIstBeiDiesemAnalysetypNichtMoeglich);
            }
            // An index beyond the implementation's count gives null, which is reported instead of
            // calling GetKlassifizierung out of range. For example, with Count 2, index 2 fails.
            Klassifizierung k = index < impl.Count ? impl.GetKlassifizierung(index) : null;
            if (k == null)
            {
                throw new CommandLineParamException(CommandLineHelper_Resources.SetKlassifizierungKlassifizierungNichtGefunden);
            }
            Klassifizierung kNew;
            try
            {
                // The file is read with the existing classification's data type, and load
                // exceptions are wrapped as parameter errors.
                kNew = CmdLoadKlassifizierungFromXml.LoadFromXmlFile(filename, k.DataType);
            }
            catch (Exception ex)
            {
                throw new CommandLineParamException(CommandLineHelper_Resources.SetKlassifizierungLadenDerKlassifizierungFehlgeschlagen, ex);
            }
            if (kNew == null)
            {
                throw new CommandLineParamException(CommandLineHelper_Resources.SetKlassifizierungLadenDerKlassifizierungFehlgeschlagen);
            }
            // The loaded classification is copied into the existing object rather than replacing
            // it. The analysis's output layer is then updated when it is an Analysis.
            Klassifizierung.CopyInto(kNew, k);
            (analysis as Analysis)?.UpdateOutputLayer();
        }

        /// <summary>
        /// setvariable &lt;Name&gt; [Wert] [Kartenmappe]: sets a document variable (the variables
        /// the add-in interface reads as DocumentVariables); without a value it is removed.
        /// </summary>
        internal static void SetVariableHandler(object sender, EMCommandLineHandlerArgs args)
        {
            // Takes one to three parameters: name, value and document.
            args.CheckParams(1, 3, "setvariable");
            string key = args.GetParam(0);
            // A missing or empty value is null, so setvariable Name; removes the variable rather
            // than setting it to "".
            string value = args.GetParam(1);
            string docName = args.GetParam(2);
            if (string.IsNullOrEmpty(key))
            {
                throw new CommandLineParamException(CommandLineHelper_Resources.SetVariableParameterKeyUngueltig);
            }
            EMDocument doc = FindDoc(docName);
            if (doc == null)
            {
                throw new CommandLineParamException(string.Format(CommandLineHelper_Resources.SetTextDokument0NichtGefunden, docName));
            }
            if (value == null)
            {
                doc.DocumentProperties.RemoveVariable(key);
            }
            else
            {
                doc.DocumentProperties.SetVariable(key, value);
            }
        }
        #endregion
    }
}
