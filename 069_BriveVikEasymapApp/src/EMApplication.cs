using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Help;
using BriveVik.Common.Logging;
using BriveVik.Common.Winforms;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.App.Analysen.Formatting;
using BriveVik.Easymap.App.Autosave;
using BriveVik.Easymap.App.ClipboardFormats;
using BriveVik.Easymap.App.Document.Streams;
using BriveVik.Easymap.App.Factories;
using BriveVik.WindowlessComponents.Special.Special.Clipboard;
using BriveVik.Easymap.App.CommandLine;
using BriveVik.Easymap.App.Dialogs.FistStart;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Licenses;
using BriveVik.Easymap.App.Document.Licenses;
using BriveVik.Easymap.App.Feed;
using BriveVik.Easymap.App.Initialization;
using BriveVik.Easymap.Controls.MapView_.Commands.Pro;
using BriveVik.Services.Licenses;
using BriveVik.Services.Licenses.Model;
using Resources = BriveVik.Easymap.App.Properties.Resources;
using WinFormsApplication = System.Windows.Forms.Application;
using License = BriveVik.Services.Licenses.License;
using LicenseItem = BriveVik.Services.Licenses.Model.LicenseItem;
using LicenseException = System.ComponentModel.LicenseException;

namespace BriveVik.Easymap.App
{
    /// <summary>
    /// Die Easymap-Applikation: hält die Lizenz, die geöffneten Dokumente mit ihren Fenstern,
    /// die Plugins, die Kommandozeilen-Handler und die Dateiformate.
    /// Es gibt genau eine Instanz, die mit <see cref="Create"/> erzeugt wird.
    /// </summary>
    public sealed class EMApplication : IDisposable
    {
        #region Edition und Lizenzinfo
        /// <summary>
        /// Edition, in der das Programm läuft.
        /// </summary>
        public enum EMEdition
        {
            EasyMap = 0,
            // The one edition a DistrictManager licence gives (the plug-in asks District, the export rights DistrictManager).
            District = 1,
            DistrictManager = District
        }

        /// <summary>
        /// Zusammenfassung der Lizenz für ein Dokument.
        /// </summary>
        public sealed class LicenseInfo
        {
            private readonly EMApplication m_App;

            internal LicenseInfo(EMApplication app, EMDocument doc)
            {
                m_App = app;
                Document = doc;
            }

            public EMDocument Document { get; private set; }

            /// <summary>
            /// Eine Testlizenz (oder keine gültige Lizenz) gilt als Demoversion.
            /// </summary>
            public bool IsDemoVersion
            {
                get
                {
                    LicenseItem em = m_App.EMLicense;
                    return em == null || !em.IsValid || em.Type == LicenseType.Trial;
                }
            }

            public bool IsPro => m_App.IsPro;

            public EMEdition Edition => m_App.Edition;

            public string LicenseCompany => m_App.License?.LicenseInfo?.LicXLicense?.Company;

            public string LicenseKey => m_App.License?.LicenseInfo?.ID;

            public string LicenseId => m_App.License?.LicenseInfo?.ID;

            /// <summary>
            /// Belegt einen Platz der DistrictManager-Lizenz, bis die Applikation beendet wird.
            /// Liefert false, wenn keine gültige Lizenz vorhanden oder kein Platz frei ist.
            /// </summary>
            public bool AcquireDMLicense(IWin32Window wnd)
            {
                return m_App.AcquireDMLicense(wnd);
            }
        }
        #endregion

        #region static members
        private static EMApplication s_Current;
        private static IEMMainForm s_CurrentForm;

        /// <summary>
        /// Kennung der EasyMap-Lizenz in der Lizenzdatei (versionsabhängig zuerst).
        /// </summary>
        private const string EMLicenseName = "EasyMap";
        private const string DMLicenseName = "DistrictManager";
        #endregion

        #region private members
        private readonly EMDocumentCollection m_Documents = new EMDocumentCollection();
        private readonly EMCommandLineHandlers m_CommandLineHandlers = new EMCommandLineHandlers();
        private readonly FileFormatList m_OpenFileFormats = new FileFormatList();
        private readonly FileFormatList m_SaveFileFormats = new FileFormatList();
        private EMPluginManager m_Plugins;
        private AutosaveManager m_AutosaveManager;
        private ApplicationContext m_MessageLoopContext;
        private int m_LockCount;
        private bool m_LicenseChecked;
        private bool m_InitDelayedDone;
        private bool m_InitDelayedThreadedStarted;
        private bool m_Disposed;
        private LicenseCheckout m_DMCheckout;
        private EMEdition m_Edition = EMEdition.EasyMap;
        private bool m_IsPro;

        /// <summary>
        /// Wird gesetzt, wenn beim Start der Erststart-Dialog angezeigt wurde; das erste Hauptfenster
        /// holt sich dann einmal den Vordergrund (<see cref="MainForm.FirstStart"/>).
        /// </summary>
        internal bool _FirstStartDialogShown;
        #endregion

        private EMApplication()
        {
            StartTime = DateTime.Now;
            LicensePrefix = BriveVik.Common.Registry.Registry.GetConfigSectionValue("BriveVik.Easymap.Application", "LicensePrefix", "");
            m_Plugins = new EMPluginManager(this);
        }

        #region Create / Current
        /// <summary>
        /// Erzeugt die Applikation (einmalig) und initialisiert sie.
        /// </summary>
        public static EMApplication Create()
        {
            if (s_Current != null)
            {
                return s_Current;
            }

            Trace.TraceInformation("EMApplication: Create");
            EMApplication app = new EMApplication();
            s_Current = app;
            app.Initialize();
            return app;
        }

        /// <summary>
        /// Die laufende Applikation; null, solange <see cref="Create"/> nicht aufgerufen wurde.
        /// </summary>
        public static EMApplication Current => s_Current;

        /// <summary>
        /// Stellt sicher, dass die Applikation existiert.
        /// </summary>
        public static void Verify()
        {
            if (s_Current == null)
            {
                Create();
            }
        }

        /// <summary>
        /// Das zuletzt aktivierte Hauptfenster.
        /// </summary>
        public static IEMMainForm CurrentForm
        {
            get => s_CurrentForm;
            internal set
            {
                s_CurrentForm = value;
                // The document of the active window moves to the end of the list, so the last
                // document is always the most recently activated one.
                if (value?.Document != null && s_Current != null)
                {
                    s_Current.m_Documents.MoveToTop(value.Document);
                }
            }
        }

        private void Initialize()
        {
            RegisterImplementations.RegisterTypeEditors();

            new GeometryInitializer();
            new MapsAnalysisInitializer();
            new MapsProvidersInitializer();
            new WindowlessComponentsInitializer();

            EMProLicenses.InitializeFeatureLicenseDescriptions(FeatureLicenses.Current);

            RegisterCommandLineHandlers();
            RegisterFormats();
            // Proxies that ask for a login are answered by the proxy login dialog.
            BriveVik.Services.Web.Proxy.ProxyAuthenticationRequired += BriveVik.Services.WinForms.Proxy.ProxyAuthentication.Services_ProxyAuthenticationRequiredHandler;
            BriveVik.Common.Web.Proxy.ProxyAuthenticationRequired += BriveVik.Services.WinForms.Proxy.ProxyAuthentication.Common_ProxyAuthenticationRequiredHandler;
            // "Filter bearbeiten" of every table window opens the program's filter editor.
            BriveVik.Easymap.Controls.GridControl.GridControl.EditFilter += DataBinding.GridControlDataBinder.Grid_EditFilter;

            m_AutosaveManager = new AutosaveManager(this);

            m_Plugins.LoadPlugins();
        }
        #endregion

        #region Version und Produkt
        /// <summary>
        /// Dateiversion der Applikation.
        /// </summary>
        public static Version AppVersion
        {
            get
            {
                try
                {
                    return new Version(WinFormsApplication.ProductVersion);
                }
                catch (Exception)
                {
                    return Assembly.GetExecutingAssembly().GetName().Version;
                }
            }
        }

        public static string VersionString => AppVersion.ToString();

        /// <summary>
        /// Erstellungsdatum der Programmdatei.
        /// </summary>
        public static DateTime VersionDate
        {
            get
            {
                try
                {
                    return File.GetLastWriteTime(Assembly.GetExecutingAssembly().Location);
                }
                catch (Exception)
                {
                    return DateTime.MinValue;
                }
            }
        }

        public static string ProductName => WinFormsApplication.ProductName;

        public static string ProductNameAndVersion => string.Format("{0} {1}", ProductName, AppVersion.ToString(2));

        /// <summary>
        /// Produktname mit Version und Edition, z.B. für den Fenstertitel.
        /// </summary>
        public static string GetProductNameLong(EMDocument doc)
        {
            string name = ProductNameAndVersion;
            if (s_Current == null)
            {
                return name;
            }

            LicenseInfo li = s_Current.GetLicenseInfo(doc);
            if (li.Edition == EMEdition.DistrictManager)
            {
                name += " DistrictManager";
            }
            if (li.IsPro)
            {
                name += " Pro";
            }
            if (li.IsDemoVersion)
            {
                name += " (Demo)";
            }
            return name;
        }

        public static string GetProductNameLong(string suffix)
        {
            string name = GetProductNameLong((EMDocument)null);
            return string.IsNullOrEmpty(suffix) ? name : name + " " + suffix;
        }

        public static Icon Icon => Resources.AppIco;

        /// <summary>
        /// Liefert die Adresse der Online-Hilfe zu einem Thema.
        /// </summary>
        public static string GetHelpUrl(string topic)
        {
            return LTHelpProvider.GetHelpUrl(topic);
        }

        /// <summary>
        /// Startet die Suche nach Programm-Updates und Neuigkeiten; userInitiated zeigt das
        /// Ergebnis in jedem Fall an.
        /// </summary>
        public static void CheckUpdates(IWin32Window owner, bool userInitiated)
        {
            FeedHelper.Current.StartUpdate(userInitiated);
        }
        #endregion

        #region Lizenz
        /// <summary>
        /// Präfix der Lizenz-Einstellungen (leer: Standard).
        /// </summary>
        public string LicensePrefix { get; private set; }

        /// <summary>
        /// Die geladene Lizenz; null, wenn keine vorhanden ist.
        /// </summary>
        public License License { get; private set; }

        /// <summary>
        /// Der EasyMap-Eintrag der Lizenz.
        /// </summary>
        public LicenseItem EMLicense { get; private set; }

        /// <summary>
        /// Der DistrictManager-Eintrag der Lizenz.
        /// </summary>
        public LicenseItem DMLicense { get; private set; }

        public EMEdition Edition
        {
            get => m_Edition;
            set => m_Edition = value;
        }

        /// <summary>
        /// Pro-Status der Lizenz; die Pro-Kommandos der Kartenansicht (Route berechnen) folgen ihm,
        /// ohne Pro bleiben sie ausgeblendet und die Kommandos ohne Professional (B2B-Auswahl) sind verfügbar.
        /// </summary>
        public bool IsPro
        {
            get => m_IsPro;
            set
            {
                m_IsPro = value;
                EMProConfiguration.Instance.EMProCommandState = value ? EMProCommandStates.Enabled : EMProCommandStates.NotPro;
            }
        }

        public LicenseInfo GetLicenseInfo(EMDocument doc = null)
        {
            return new LicenseInfo(this, doc);
        }

        /// <summary>
        /// Lädt die Lizenz aus den Einstellungen und ermittelt Edition und Pro-Status.
        /// </summary>
        private void LoadLicense()
        {
            LoadLicenseArgs args = new LoadLicenseArgs();
            if (!string.IsNullOrEmpty(LicensePrefix))
            {
                args.LicensePrefix = LicensePrefix;
            }

            License license = null;
            try
            {
                // Loaded off the UI thread, so the asynchronous update cannot wait for this thread.
                license = Task.Run(() => License.LoadLicenseAsync(args)).GetAwaiter().GetResult();
            }
            catch (BriveVik.Services.Licenses.Exceptions.LicenseException ex)
            {
                TraceHelper.TraceError(ex, true);
            }

            License = license;
            EMLicense = FindLicense(license, EMLicenseName);
            DMLicense = FindLicense(license, DMLicenseName);

            m_Edition = (DMLicense != null && DMLicense.IsValid) ? EMEdition.District : EMEdition.EasyMap;
            IsPro = EMLicense != null && EMLicense.IsValid && FeatureLicenses.Current.IsFeatureLicensed(EMProLicenses.FeatureKeyEasyMapPro);
        }

        /// <summary>
        /// Sucht den Lizenzeintrag zuerst versionsabhängig ("EasyMap 12.3"), dann allgemein.
        /// </summary>
        private static LicenseItem FindLicense(License license, string name)
        {
            if (license == null)
            {
                return null;
            }
            return license.GetLicense(string.Format("{0} {1}", name, AppVersion.ToString(2)), false)
                ?? license.GetLicense(name, false);
        }

        private bool HasValidLicense => License != null && EMLicense != null && EMLicense.IsValid;

        /// <summary>
        /// Prüft die Lizenz. Ohne gültige Lizenz wird der Erststart-Dialog angezeigt, bis eine
        /// gültige Lizenz vorhanden ist oder der Anwender abbricht; dann wird eine
        /// LicenseException ausgelöst. Ohne UI wird InvalidLicXLicenseException ausgelöst.
        /// </summary>
        internal void CheckLicense(IWin32Window owner)
        {
            if (m_LicenseChecked && HasValidLicense)
            {
                return;
            }

            LoadLicense();
            while (!HasValidLicense)
            {
                if (!GlobalConfig.UserInteractive || GlobalConfig.BatchExecute)
                {
                    throw new InvalidLicXLicenseException(Resources.ErrNoValidLicense);
                }

                DialogResult result;
                using (FirstStartDialog dlg = FirstStartDialog.CreateAndShow(owner, true, false, false))
                {
                    _FirstStartDialogShown = true;
                    result = dlg != null ? dlg.DialogResult : DialogResult.Cancel;
                }

                if (result != DialogResult.OK && result != DialogResult.Retry)
                {
                    throw new LicenseException(typeof(EMApplication), this, Resources.ErrNoValidLicense);
                }

                // The licence manager may have stored a new licence: read it again.
                bool trialSelected = result == DialogResult.OK;
                EMEdition edition = m_Edition;
                bool isPro = m_IsPro;
                LoadLicense();
                if (trialSelected && HasValidLicense && EMLicense.Type == LicenseType.Trial)
                {
                    // The trial page sets edition and Pro state itself.
                    m_Edition = edition;
                    IsPro = isPro;
                }
            }
            m_LicenseChecked = true;
        }

        internal bool AcquireDMLicense(IWin32Window wnd)
        {
            if (m_DMCheckout != null)
            {
                return true;
            }
            if (DMLicense == null)
            {
                return false;
            }
            try
            {
                m_DMCheckout = DMLicense.Checkout(new LicenseCheckoutArgs { Username = Environment.UserName });
                return true;
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(wnd.ToIWindow(), ex, true);
                return false;
            }
        }
        #endregion

        #region Plugins, Kommandozeile, Dateiformate, Einstellungen
        public EMPluginManager Plugins => m_Plugins;

        public EMCommandLineHandlers CommandLineHandlers => m_CommandLineHandlers;

        public FileFormatList OpenFileFormats => m_OpenFileFormats;

        public FileFormatList SaveFileFormats => m_SaveFileFormats;

        public GlobalSettings GlobalSettings => GlobalSettings.Current;

        public AutosaveManager AutosaveManager => m_AutosaveManager;

        /// <summary>
        /// Die Log-Datei der Applikation (erster Datei-Listener).
        /// </summary>
        public LogFileTraceListener LogFile
        {
            get
            {
                foreach (TraceListener listener in Trace.Listeners)
                {
                    if (listener is LogFileTraceListener logFile)
                    {
                        return logFile;
                    }
                }
                return null;
            }
        }

        public DateTime StartTime { get; private set; }

        /// <summary>
        /// Registriert die eingebauten Kommandozeilen-Befehle.
        /// </summary>
        private void RegisterCommandLineHandlers()
        {
            m_CommandLineHandlers.Add("open", new EMCommandLineHandlerItem(CommandLineHelper.OpenHandler) { CommandLineHelp = "open <Datei>" });
            m_CommandLineHandlers.Add("close", new EMCommandLineHandlerItem(CommandLineHelper.CloseHandler) { CommandLineHelp = "close [Kartenmappe] [save]" });
            m_CommandLineHandlers.Add("save", new EMCommandLineHandlerItem(CommandLineHelper.SaveHandler) { CommandLineHelp = "save [Datei] [Kartenmappe]" });
            m_CommandLineHandlers.Add("export", new EMCommandLineHandlerItem(CommandLineHelper.ExportHandler) { CommandLineHelp = "export <Datei> [Blatt] [Höhe] [dpi] [Kartenmappe]" });
            m_CommandLineHandlers.Add("datarefresh", new EMCommandLineHandlerItem(CommandLineHelper.DataRefreshHandler) { CommandLineHelp = "datarefresh [Kartenmappe]" });
            m_CommandLineHandlers.Add("settext", new EMCommandLineHandlerItem(CommandLineHelper.SetTextHandler) { CommandLineHelp = "settext <Textelement> <Text> [Kartenmappe]" });
            m_CommandLineHandlers.Add("print", new EMCommandLineHandlerItem(CommandLineHelper.PrintHandler) { CommandLineHelp = "print [Blatt] [Kartenmappe]" });
            m_CommandLineHandlers.Add("setklassifizierung", new EMCommandLineHandlerItem(CommandLineHelper.SetKlassifizierungHandler) { CommandLineHelp = "setklassifizierung <Analyse> <Datei> [Nr] [Kartenmappe]" });
            m_CommandLineHandlers.Add("setvariable", new EMCommandLineHandlerItem(CommandLineHelper.SetVariableHandler) { CommandLineHelp = "setvariable <Name> [Wert] [Kartenmappe]" });
            m_CommandLineHandlers.Add("touch", new TouchCommand());
        }

        /// <summary>
        /// Registriert die eingebauten Formate: Zwischenablage und Drag&amp;Drop, Bilddateien
        /// (.pbf, .svg), Kartengrundlagen zum direkten Öffnen und .empxs zum Speichern; dazu die
        /// Formatierung aggregierter Spalten.
        /// </summary>
        private void RegisterFormats()
        {
            ClipboardFormatProvider.RegisterClipboardFormat(new WindowlessComponentClipboardFormat());
            ClipboardFormatProvider.RegisterClipboardFormat(new EMPXClipboardFormat());
            ClipboardFormatProvider.RegisterClipboardFormat(new ExcelClipboardFormat());
            ClipboardFormatProvider.RegisterClipboardFormat(new FilenameClipboardFormat());
            ClipboardFormatProvider.RegisterClipboardFormat(new ImageClipboardFormat());
            ClipboardFormatProvider.RegisterClipboardFormat(new HTMLTextClipboardFormat());
            ClipboardFormatProvider.RegisterClipboardFormat(new RTFTextClipboardFormat());
            ClipboardFormatProvider.RegisterClipboardFormat(new TextClipboardFormat());
            WFImageHandlers.RegisterHandler(new SvgImageHandler());
            if (PBFImageHandler.EnablePBFImageHandler)
            {
                WFImageHandlers.RegisterHandler(new PBFImageHandler());
            }
            m_OpenFileFormats.Add(new PhysicalMapFileFormat());
            EMPXSFileHandler.Initialize();
            DefaultAggregationFormatting.Register();
        }

        /// <summary>
        /// Führt einen Kommandozeilen-Befehl aus. Unbekannte Befehle lösen eine
        /// CommandLineParamException aus.
        /// </summary>
        internal void ExecuteCommandLine(string commandName, string[] commandParams)
        {
            if (!m_CommandLineHandlers.TryGet(commandName.ToLowerInvariant(), out CommandLineHandlerItem item))
            {
                throw new CommandLineParamException(string.Format(CommandLineHelper_Resources.UnbekannterBefehl0, commandName));
            }
            item.Invoke(this, new EMCommandLineHandlerArgs(commandName, commandParams));
        }
        #endregion

        #region Scripting und Fehler
        public event UnhandledExceptionHandler UnhandledException;

        public event EventHandler<QueryScriptingObjectEventArgs> QueryScriptingObject;

        /// <summary>
        /// Fragt die Add-Ins nach den Scripting-Objekten für ein Dokument.
        /// </summary>
        public QueryScriptingObjectEventArgs GetScriptingObject(EMDocument document, object context)
        {
            QueryScriptingObjectEventArgs args = new QueryScriptingObjectEventArgs(document, context);
            QueryScriptingObject?.Invoke(this, args);
            return args;
        }

        /// <summary>
        /// Gibt einem Add-In die Gelegenheit, eine unbehandelte Ausnahme zu behandeln oder das
        /// Programm abzubrechen.
        /// </summary>
        public static void InternalHandleUnhandledException(object sender, UnhandledExceptionArgs args)
        {
            EMApplication app = s_Current;
            if (app?.UnhandledException == null)
            {
                return;
            }
            try
            {
                app.UnhandledException(sender, args);
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
            }
        }
        #endregion

        #region Performance
        public static void InitPerformanceMonitor(BriveVik.Common.Logging.PerformanceMonitor performanceMonitor)
        {
            if (performanceMonitor == null)
            {
                return;
            }
            // Without performance logging the monitor keeps timing but traces nothing.
            if (!GlobalSettings.Current.EnablePerformanceLogging)
            {
                performanceMonitor.CallAtBeginAction = null;
                performanceMonitor.CallAtEndAction = null;
            }
            else if (Current != null)
            {
                performanceMonitor.CallAtBeginAction = Current.StartPerformanceSection;
                performanceMonitor.CallAtEndAction = Current.EndPerformanceSection;
            }
        }

        public void StartPerformanceSection(string section)
        {
            Trace.WriteLine("Performance start: " + section);
        }

        public void EndPerformanceSection(string section)
        {
            Trace.WriteLine("Performance end: " + section);
        }
        #endregion

        #region Initialisierungen
        /// <summary>
        /// Wird von den WindowlessComponents zur Initialisierung der Zoomautomatik aufgerufen.
        /// </summary>
        internal static void InitZoomautomatik()
        {
            // The automatic zoom needs no application-wide setup beyond the global settings that
            // WindowlessComponentsInitializer applies right after this call.
        }

        /// <summary>
        /// Wird vor dem Erzeugen jeder physischen Karte aufgerufen. Alle Formate sind erlaubt.
        /// </summary>
        internal static void PhysicalMapInstanceCreating(object sender, BriveVik.Maps.Providers.PhysicalMapFactory.CreatingPhysicalMapInstanceArgs e)
        {
        }

        /// <summary>
        /// Verzögerte Initialisierung nach dem Anzeigen des ersten Fensters (einmalig).
        /// </summary>
        internal void InitDelayed(IEMForm form)
        {
            if (m_InitDelayedDone)
            {
                return;
            }
            m_InitDelayedDone = true;

            try
            {
                m_Plugins.LoadDelayLoadPlugins();
                m_AutosaveManager.Start();
                Win7Helper.InitJumpList();
                if (GlobalConfig.UserInteractive && !GlobalConfig.BatchExecute)
                {
                    CheckUpdates(form, false);
                }
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
            }
        }

        /// <summary>
        /// Startet einmalig die Initialisierungen, die im Hintergrund laufen können.
        /// </summary>
        internal void InitDelayedThreaded()
        {
            if (m_InitDelayedThreadedStarted)
            {
                return;
            }
            m_InitDelayedThreadedStarted = true;

            ThreadPool.QueueUserWorkItem(o =>
            {
                try
                {
                    License?.WaitForCompletion();
                }
                catch (Exception ex)
                {
                    TraceHelper.TraceError(ex, true);
                }
            });
        }
        #endregion

        #region Dokumente
        public EMDocumentCollection Documents => m_Documents;

        /// <summary>
        /// Wird gesetzt, solange ein Dokument gespeichert wird.
        /// </summary>
        public bool SaveInProgress { get; set; }

        /// <summary>
        /// Nimmt ein Dokument in die Liste auf; beim Schließen wird es wieder entfernt.
        /// </summary>
        public void AddDocument(EMDocument doc)
        {
            if (doc == null || m_Documents.Contains(doc))
            {
                return;
            }
            doc.Closed += Document_Closed;
            m_Documents.Add(doc);
        }

        private void Document_Closed(object sender, EventArgs e)
        {
            EMDocument doc = sender as EMDocument;
            if (doc == null)
            {
                return;
            }
            doc.Closed -= Document_Closed;
            m_Documents.Remove(doc);
        }

        /// <summary>
        /// Schließt ein Dokument und sein Fenster. save = false verwirft Änderungen.
        /// Liefert false, wenn das Schließen abgebrochen wurde.
        /// </summary>
        public bool CloseDocument(EMDocument doc, bool save)
        {
            if (doc == null || doc.IsClosed)
            {
                return true;
            }
            if (!save)
            {
                doc.Modified = false;
            }
            else if (doc.Modified && !doc.Save(false))
            {
                return false;
            }

            IEMForm form = doc.Form;
            if (!doc.Close())
            {
                return false;
            }
            m_Documents.Remove(doc);

            if (form is MainForm mainForm && !mainForm.IsDisposed)
            {
                mainForm.IgnoreContentClose = true;
                mainForm.Document = null;
                mainForm.Close();
                if (!mainForm.IsDisposed)
                {
                    mainForm.Dispose();
                }
            }
            return true;
        }

        /// <summary>
        /// Liefert das geöffnete Dokument mit diesem Dateinamen oder null.
        /// show aktiviert sein Fenster.
        /// </summary>
        public EMDocument IsOpenDocument(string filename, bool show, bool activate)
        {
            if (string.IsNullOrEmpty(filename))
            {
                return null;
            }
            foreach (EMDocument doc in m_Documents)
            {
                if (!string.IsNullOrEmpty(doc.Filename) && IsSameFile(doc.Filename, filename))
                {
                    if (show)
                    {
                        doc.Show = true;
                    }
                    if (activate && doc.Form != null && doc.Form.Visible)
                    {
                        doc.Form.Activate();
                    }
                    return doc;
                }
            }
            return null;
        }

        public bool IsDocumentOpen(string filename, bool show)
        {
            return IsOpenDocument(filename, show, show) != null;
        }

        private static bool IsSameFile(string a, string b)
        {
            try
            {
                return string.Equals(Path.GetFullPath(a), Path.GetFullPath(b), StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Abschluss des Programmstarts: prüft die Lizenz (mit Erststart-Dialog).
        /// </summary>
        public void EndLoadDocument()
        {
            CheckLicense(null);
        }

        /// <summary>
        /// Erzeugt das Start-Dokument (Standardvorlage) in einem neuen Fenster.
        /// </summary>
        public EMDocument CreateDefaultDoc()
        {
            CheckLicense(CurrentForm);
            return CreateInNewForm(new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), true), true, true);
        }

        /// <summary>
        /// Erzeugt ein neues, unbenanntes Dokument; show zeigt es in seinem Fenster an.
        /// </summary>
        public EMDocument CreateEmptyDoc(bool show, bool createAlways)
        {
            CheckLicense(CurrentForm);
            return CreateInNewForm(new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), show), false, true);
        }

        /// <summary>
        /// Öffnet oder erzeugt ein Dokument. Ist die Datei schon geöffnet (und nicht
        /// CreateAlways), wird das offene Dokument geliefert. throwExceptions = false zeigt Fehler
        /// an und liefert null; Lizenzfehler werden immer weitergegeben.
        /// </summary>
        public EMDocument CreateDoc(CreateEMDocumentArgs args, bool throwExceptions)
        {
            if (args == null)
            {
                throw new ArgumentNullException(nameof(args));
            }

            CheckLicense(CurrentForm);

            string filename = args.FileMoniker?.Filename;
            if (!args.CreateAlways && !string.IsNullOrEmpty(filename))
            {
                EMDocument open = IsOpenDocument(filename, args.Show, args.Show);
                if (open != null)
                {
                    return open;
                }
            }

            try
            {
                // A file of a plugin's format (.dmp, .ltms) is read by its handler, which creates the document.
                FileFormatInfo format = OpenFileFormats.GetHandlerForFilename(filename);
                if (format != null)
                {
                    FileFormatArgs e = new FileFormatArgs(null, args.FileMoniker.Name, filename);
                    ((IFileFormatHandler)format).HandleFormat(null, e);
                    if (e.Document != null && args.Show)
                    {
                        e.Document.Show = true;
                    }
                    return e.Document;
                }
                return CreateInNewForm(args, false, string.IsNullOrEmpty(filename));
            }
            catch (LicenseException)
            {
                throw;
            }
            catch (InvalidLicXLicenseException)
            {
                throw;
            }
            catch (Exception ex)
            {
                if (throwExceptions)
                {
                    throw;
                }
                TraceHelper.DisplayError(((IWin32Window)CurrentForm).ToIWindow(), ex, true);
                return null;
            }
        }

        /// <summary>
        /// Erzeugt ein Hauptfenster und darin das Dokument (neu oder geladen).
        /// </summary>
        private EMDocument CreateInNewForm(CreateEMDocumentArgs args, bool isLoadingDefaultDoc, bool createNew)
        {
            MainForm form = new MainForm(isLoadingDefaultDoc);
            EMDocument doc = null;
            try
            {
                form.InsertableMode = args.IsCreatedFromObjectModel && !args.Show;
                doc = createNew ? EMDocument.New(args, form) : EMDocument.Load(args, form);
                if (doc == null)
                {
                    form.DisposeAfterError();
                    return null;
                }
                AddDocument(doc);
                if (args.Show)
                {
                    doc.Show = true;
                    form.FirstStart();
                }
                return doc;
            }
            catch (Exception)
            {
                if (doc != null && !doc.IsDisposed)
                {
                    m_Documents.Remove(doc);
                }
                form.DisposeAfterError();
                throw;
            }
        }
        #endregion

        #region Sperren und Nachrichtenschleife
        /// <summary>
        /// Sperrt die Applikation gegen Beenden (z.B. je offenem Fenster oder Add-In).
        /// Liefert den neuen Zähler.
        /// </summary>
        public int Lock()
        {
            return Interlocked.Increment(ref m_LockCount);
        }

        /// <summary>
        /// Hebt eine Sperre auf. Beim Zähler 0 endet die Nachrichtenschleife.
        /// </summary>
        public int UnLock()
        {
            int count = Interlocked.Decrement(ref m_LockCount);
            if (count <= 0)
            {
                m_MessageLoopContext?.ExitThread();
            }
            return count;
        }

        public bool IsLocked => m_LockCount > 0;

        /// <summary>
        /// Läuft, solange die Applikation gesperrt ist (Fenster offen oder Add-In-Sperre).
        /// </summary>
        public void RunMessageLoop()
        {
            if (!IsLocked)
            {
                return;
            }
            m_MessageLoopContext = new ApplicationContext();
            try
            {
                WinFormsApplication.Run(m_MessageLoopContext);
            }
            finally
            {
                m_MessageLoopContext = null;
            }
        }
        #endregion

        #region Neustart
        /// <summary>
        /// Speichert für einen Neustart durch das System (Restart-Manager) die Kommandozeile, die
        /// die offenen Dokumente wieder öffnet. Liefert true, wenn eine Neustart-Zeile hinterlegt
        /// wurde.
        /// </summary>
        public bool SaveAndRegisterRestart()
        {
            try
            {
                List<string> files = new List<string>();
                foreach (EMDocument doc in m_Documents)
                {
                    if (!string.IsNullOrEmpty(doc.Filename))
                    {
                        files.Add("/open\t" + doc.Filename);
                    }
                }
                if (files.Count == 0)
                {
                    return false;
                }
                WinFormsApplication.UserAppDataRegistry.SetValue("ApplicationRestartCommandLine", string.Join("\t", files));
                return true;
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
                return false;
            }
        }

        /// <summary>
        /// Bereitet das Beenden durch den Restart-Manager vor: Autosave-Kopien werden geschrieben.
        /// </summary>
        public void PrepareRestartManagerRestart()
        {
            try
            {
                m_AutosaveManager?.AutosaveAll();
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
            }
        }
        #endregion

        #region IDisposable
        public void Dispose()
        {
            if (m_Disposed)
            {
                return;
            }
            m_Disposed = true;

            try
            {
                m_Plugins.UnInitialize();
                m_Plugins.Dispose();
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
            }

            m_AutosaveManager?.Dispose();
            m_DMCheckout?.Dispose();
            m_DMCheckout = null;
            m_Documents.Dispose();

            if (s_Current == this)
            {
                s_Current = null;
            }
        }
        #endregion
    }
}
