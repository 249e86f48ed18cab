/*
 * Represents one open map workbook and everything in it. The constructor builds the data, view,
 * node, control UI, binding, analysis, report, aggregation and geocode managers and hooks each
 * manager's item collection into a running object table, which FindNamedObject, FindTypedObject
 * and Dispose then walk. The modified state follows the undo manager's Changed events, can be
 * muted through IgnoreModified, UI freezes or the unrecorded-changes counter, and feeds autosave
 * and ModifiedChanged. Loading runs New or Load, the upgrade wizard, a stream reader and ReadXml,
 * which reads each manager's element and then runs the after-read steps in a fixed order. Saving
 * runs Save(bool), which writes WriteXml into a random temp file and replaces the target only at
 * the end, then backs up and uploads it. Progress reports from any operation are merged by action
 * id into the main form's status bar and an optional progress dialog.
 */
using BriveVik.Classify;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Forms;
using BriveVik.Common;
using BriveVik.Common.Collections.Special;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.ComponentModel.Services;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Interfaces;
using BriveVik.Common.IO;
using BriveVik.Common.IO.FileProviders;
using BriveVik.Common.Logging;
using BriveVik.Common.UIElements;
using BriveVik.Common.Utilities;
using BriveVik.Common.Web;
using BriveVik.Common.Winforms;
using BriveVik.Common.Winforms.ServiceImplementations;
using BriveVik.Common.Xml;
using BriveVik.Common.Xml.Special;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Matching;
using BriveVik.Data.Common.Matching.MatchCalculator;
using BriveVik.Data.Common.Winforms;
using BriveVik.Data.Providers.Export;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Analysen;
using BriveVik.Easymap.App.Analysen.Bindings;
using BriveVik.Easymap.App.Autosave;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.Data;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Diagnostics;
using BriveVik.Easymap.App.Doc.Docking;
using BriveVik.Easymap.App.Doc.Licenses;
using BriveVik.Easymap.App.Document;
using BriveVik.Easymap.App.Factories.Services;
using BriveVik.Easymap.App.Geocoder;
using BriveVik.Easymap.App.Printing;
using BriveVik.Easymap.App.UpgradeWizard;
using BriveVik.Easymap.App.UpgradeWizard.Commands;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Easymap.GlobalSettingsClasses;
using BriveVik.Export.ImageFormats;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Providers.MELRANIA;
using BriveVik.Maps.Providers.MELRANIA.Winforms;
using BriveVik.Maps.Providers.OgcApi;
using BriveVik.Maps.Providers.OgcApi.Tiles.PredefinedRasterSystems;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Providers.Winforms;
using BriveVik.Maps.Services;
using BriveVik.Services;
using BriveVik.Theming.Winforms;
using BriveVik.Undo;
using static BriveVik.WinApi.Win32;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using Keys = System.Windows.Forms.Keys;
using DocumentBoundProgressReporter = BriveVik.Easymap.Aggregation.Assignment.DocumentBoundProgressReporter;

namespace BriveVik.Easymap.App.Doc;

public partial class EMDocument : IXmlSerializable, IWrapperObject, IServiceProvider, ICommandSupport, IObjectNavigator, IXmlStatusLogger, IDocumentViewState, IDisposable
{
    /// <summary>
    /// Passed to the static CreatingEmptyDocument event while InternalCreateEmptyDoc builds a blank
    /// workbook. At that point the map view and the four standard docked views exist, but the
    /// document is not yet registered with the application and its defaults are not yet patched in.
    /// </summary>
    public class CreatingEmptyDocumentEventArgs : EventArgs
    {
        public EMDocument Document { get; private set; }

        public IEMForm Form { get; private set; }

        public CreatingEmptyDocumentEventArgs(EMDocument document, IEMForm form)
        {
            Document = document;
            Form = form;
        }
    }

    /// <summary>
    /// Service provider given to the upgrade wizard before any document exists. It collects the
    /// wizard's status messages in its own list, and Load later prepends them to the new document's
    /// status list so they are shown with the load messages.
    /// </summary>
    private class UpgradeWizardServiceProvider : IServiceProvider, IXmlStatusLogger
    {
        private List<XmlStatusInfo> m_XmlStatusInfoList = new List<XmlStatusInfo>();

        public List<XmlStatusInfo> XmlStatusInfoList
        {
            get
            {
                return m_XmlStatusInfoList;
            }
        }

        /// <summary>
        /// Answers only IXmlStatusLogger with itself; any other service type yields null, so the
        /// wizard cannot reach document services through this provider.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IXmlStatusLogger))
            {
                return this;
            }
            return null;
        }

        /// <summary>
        /// Only stores the status info; nothing is traced or shown here.
        /// </summary>
        void IXmlStatusLogger.Log(XmlStatusLoggerArgs info)
        {
            XmlStatusInfoList.Add(info.StatusInfo);
        }
    }

    /// <summary>
    /// Set at the start of Dispose. It turns repeated Dispose calls into no-ops and makes the
    /// Modified getter report false from then on.
    /// </summary>
    private bool m_isDisposed;

    /// <summary>
    /// Extra per-document services. GetService looks here last, after its own fixed type list and
    /// the Winforms registry, so an entry here cannot replace a type answered earlier.
    /// </summary>
    public ServiceCollection Services { get; set; } = new ServiceCollection();

    /// <summary>
    /// Active page name read from the file's ActivePage attribute and exposed through
    /// InitialPageName; it is never updated when the active page changes later.
    /// </summary>
    private string m_SavedActivePageName;

    private IEMForm m_MainForm;

    /// <summary>
    /// Raw modified flag. The Modified getter also considers IsRestored, disposal and closing, so
    /// read Modified rather than this field.
    /// </summary>
    private bool m_Modified;

    private bool m_bEnableProgressDlg = true;

    /// <summary>
    /// While true, the Modified setter drops every assignment, so neither this flag, the autosave
    /// state nor ModifiedChanged changes.
    /// </summary>
    private bool m_bIgnoreModified;

    /// <summary>
    /// Nesting depth of BeginUnrecordedChanges. The undo and ignore state is saved only when the
    /// depth goes from 0 to 1 and restored only when it returns to 0.
    /// </summary>
    private int m_nUnrecordedChanges;

    /// <summary>
    /// UndoManager.Enabled as it was before the outermost BeginUnrecordedChanges, written back by
    /// the matching EndUnrecordedChanges.
    /// </summary>
    private bool m_bUnrecordedUndoEnabled;

    /// <summary>
    /// IgnoreModified as it was before the outermost BeginUnrecordedChanges, written back by the
    /// matching EndUnrecordedChanges.
    /// </summary>
    private bool m_bUnrecordedIgnoreModified;

    private bool m_ReadOnly;

    /// <summary>
    /// Storage format of the file. SetCurrentStream sets it from the reader type, and Save passes
    /// it to CreateWriter so the file is written back in the format it was read in.
    /// </summary>
    private EMDocumentFileFormat m_DocumentFileFormat;

    /// <summary>
    /// True when the file moniker marked the document as restored. The Modified getter then reports
    /// true even without edits, and Save always goes through Save As.
    /// </summary>
    private bool m_IsRestored;

    private bool m_IsRemote;

    private bool m_EmbedFiles;

    /// <summary>
    /// Hash code of the undo container last seen in undoManager_Changed. Repeated Changed events
    /// from the same container therefore mark the document modified and raise Changed only once.
    /// Dispose resets it to 0.
    /// </summary>
    private int m_LastUndoContainer;

    protected EMDocumentSettings m_DocumentSettings;

    protected UndoManager m_UndoManager;

    private SerializationUndoManager m_SerializationUndoManager;

    protected BriveVik.Easymap.App.DataManager.DataManager m_DataManager;

    protected NodeManager m_NodeManager;

    protected AnalysisManager m_AnalysisManager;

    protected ReportsManager m_ReportsManager;

    protected ControlUIManager m_ControlUIManager;

    protected DataBindingManager m_DataBindingManager;

    protected AggregationStructureManager m_AggregationStructureManager;

    private BriveVik.Easymap.App.Geocoder.GeocodeManager m_GeocodeManager;

    protected RunningObjectTable m_RunningObjectTable;

    private BriveVik.Easymap.App.Document.DocumentProperties m_DocumentProperties;

    protected BriveVik.Easymap.App.DataManager.RowStateManager m_RowStateManager;

    protected DockingConfigManager m_DockingConfigManager;

    protected MatchCalculator m_MatchCalculator;

    /// <summary>
    /// Maps the folder the document was saved from, and the symbol and geo folders of that time, to
    /// the current ones. ReadPersistentProperties rebuilds it on every load, and GetService hands
    /// it out.
    /// </summary>
    private RelativePath m_RelativePath;

    /// <summary>
    /// Created on the first GetService request for IFileRedirection with the form current at that
    /// moment, then reused.
    /// </summary>
    private IFileRedirection _fileRedirection;

    /// <summary>
    /// Kept so that Dispose can unsubscribe it from the global setting event; the global settings
    /// object would otherwise keep a reference to this document.
    /// </summary>
    private EventHandler m_EnablePerformanceLoggingChangedHandler;

    protected CommandCollection m_Commands = new CommandCollection();

    /// <summary>
    /// Session identity, a new GUID per instance. WritePersistentProperties stores it, and
    /// InternalPatchSerializedDefaultDoc gives a document built from the default project a fresh
    /// one.
    /// </summary>
    private string m_name = Guid.NewGuid().ToString();

    /// <summary>
    /// Progress reporter bound to this document; GetService returns it for IProgressReporterEx.
    /// </summary>
    private DocumentBoundProgressReporter m_documentBoundProgressReporter;

    /// <summary>
    /// Status bar text captured when the first progress action starts and written back when the
    /// last one finishes.
    /// </summary>
    private string m_strReplacedStatusText;

    /// <summary>
    /// Whether the status bar's progress bar was enabled before the first progress action; restored
    /// and then reset to false when the last action finishes.
    /// </summary>
    private bool m_bReplacedProgressEnabled;

    /// <summary>
    /// Status bar progress value before the first progress action; restored and then reset to 0
    /// when the last action finishes.
    /// </summary>
    private int m_nReplacedProgressValue;

    /// <summary>
    /// Status bar marquee state before the first progress action; restored when the last action
    /// finishes.
    /// </summary>
    private bool m_bReplacedProgressMarquee;

    /// <summary>
    /// Modal progress dialog opened for the outermost progress action when dialogs are allowed;
    /// disposed when the last action finishes.
    /// </summary>
    private System.Windows.Forms.Progress _Progress;

    /// <summary>
    /// Ids of progress actions that have reported but not finished, in start order. Index 0 is the
    /// outermost action: its text goes to the dialog's first line, nested ones go to the second.
    /// </summary>
    private List<Guid> m_runningProgressActions = new List<Guid>();

    /// <summary>
    /// Page set explicitly through ActivePage; while null, the getter falls back to the form's
    /// active page.
    /// </summary>
    internal BriveVik.Easymap.Controls.MapView m_ActivePage;

    /// <summary>
    /// Set and cleared by AttachView and DetachView of IDocumentViewState.
    /// </summary>
    private bool m_ViewAttached;

    private bool m_bNameGivenByCommandLine;

    private string m_Title;

    private Version m_DocVersion;

    private Version m_LastCompatibleDocVersion;

    public Version LastSavedAppVersion { get; private set; }

    private string m_Filename = "";

    private string m_CreatedBy;

    private string m_LastSavedBy;

    private DateTime m_CreateDate;

    private DateTime m_LastSavedDate;

    private string m_CreateAppVersion;

    private string m_DocSubject;

    private string m_DocComments;

    private string m_DocTitle;

    private string m_DocKeywords;

    private string m_DocCategory;

    private string m_DocStatus;

    private int m_DocRevision;

    private bool m_WriteDocumentProperties = true;

    private string m_DocExportPath;

    private EMStandardAnordnung m_StandardAnordnung;

    private bool _IsInStandardAnordnung;

    protected string m_currentAction = string.Empty;

    private bool m_IsClosed;

    /// <summary>
    /// File stream kept open between load or save and the next operation. SetCurrentStream takes it
    /// from the reader with CloseFileStream switched off, so disposing the reader leaves it open.
    /// </summary>
    private Stream m_CurrentStream;

    /// <summary>
    /// Modified value saved by BeginInitDocument and restored by EndInitDocument. WriteDocProps
    /// raises the revision only when it is true, so saving an unchanged document keeps the
    /// revision.
    /// </summary>
    private bool m_bTmpModified;

    /// <summary>
    /// Temporary files handed over in the creation arguments; Dispose deletes them, and an entry
    /// leaves the list only when its deletion succeeds.
    /// </summary>
    protected List<string> m_cleanupTempFiles = new List<string>();

    /// <summary>
    /// Document currently being read by the static Load, so code reached during reading can find it
    /// without a reference. It is cleared in Load's finally block even when reading throws.
    /// </summary>
    internal static EMDocument _CurrentLoadingDocument;

    /// <summary>
    /// Set after the first backup made in this session. With the One backup setting, later saves
    /// delete the old file instead of backing it up again.
    /// </summary>
    private bool m_BackupCreated;

    /// <summary>
    /// Set once Load has queued EndInitialDeferrer. BeginInitialDeferrer, queued before reading,
    /// acts only when this is true, that is when reading has succeeded.
    /// </summary>
    private bool _InsertedEndInitialDeferrer;

    /// <summary>
    /// Records that BeginInitialDeferrer opened its performance section, so EndInitialDeferrer
    /// closes only a section that was opened.
    /// </summary>
    private bool _ExecutedBeginInitialDeferrer;

    /// <summary>
    /// Status and error messages from loading, saving and after-read steps; HandleErrors reports
    /// and shows them and then empties the list.
    /// </summary>
    private List<XmlStatusInfo> m_XmlStatusInfoList = new List<XmlStatusInfo>();

    /// <summary>
    /// Stays false until EndInitialDeferrer has run; until then SomeProgressChanged shows no
    /// progress dialog.
    /// </summary>
    private bool _IsDocumentInitializationFinished;

    /// <summary>
    /// Switch for DbgCheckBatchUpdateRunning, on by default.
    /// </summary>
    private static bool DoDbgCheckBatchUpdateRunning { get; set; } = true;

    /// <summary>
    /// Gates FireDocumentChanged. It is off while reading and while a default document is patched,
    /// and EndInitUndoManager and InternalInitProjectDefaults switch it on again.
    /// </summary>
    private bool m_ChangedEnabled;

    private bool m_Initializing;

    public static List<WeakReference> s_dbgWeakReferences = new List<WeakReference>();

    /// <summary>
    /// Keeps HandleErrors from showing its dialog for a visible form unless the call is forced; the
    /// messages are still traced, reported and cleared.
    /// </summary>
    internal bool SuppressHandleErrors;

    /// <summary>
    /// Actions collected while reading, run once after ReadXml by RunAndDeleteInitialActions and
    /// then set to null, so InitialActions returns null after a load.
    /// </summary>
    private ActionCollection _initialActions = new ActionCollection();

    /// <summary>
    /// Name of the performance section that spans from BeginInitialDeferrer to EndInitialDeferrer.
    /// </summary>
    private static string _PeformanceAction = "Initialer Deferrerdurchgang nach dem Laden";

    /// <summary>
    /// Format version written into every saved file as DocVersion. ReadPersistentProperties
    /// compares a file's versions against it to decide whether the file opens read-only.
    /// </summary>
    private static Version m_EMDocumentVersion = new Version(12, 3, 0);

    /// <summary>
    /// Written as LastCompatibleDocVersion, the lowest format version a reader must support to open
    /// files written by this code.
    /// </summary>
    private static Version m_EMLastCompatibleDocumentVersion = new Version(12, 3, 0);

    public static Version EMDocumentVersion
    {
        get
        {
            return m_EMDocumentVersion;
        }
    }

    public static Version EMLastCompatibleDocumentVersion
    {
        get
        {
            return m_EMLastCompatibleDocumentVersion;
        }
    }

    public static bool DisableEMDocumentVersionCheck { get; set; }

    /// <summary>
    /// Instances come from New or Load. Title is set after InitInstance because the Title setter
    /// writes into NodeManager.Caption, which exists only afterwards; FireAfterCreateDocument runs
    /// last, on a fully built but still empty document.
    /// </summary>
    internal EMDocument(IEMForm form, CreateEMDocumentArgs args)
    {
        Form = form;
        InitInstance(args);
        Title = Properties.Resources.DocumentTitle;
        FireAfterCreateDocument(this);
    }

    /// <summary>
    /// Builds every manager. The running object table must exist before the managers, because each
    /// manager's ItemAdded and ItemRemoved are wired to the table's AddItem and RemoveItem as soon
    /// as the manager is created. This way every component that enters any manager becomes findable
    /// by name and type. The method is virtual, so derived documents can change how they are built.
    /// </summary>
    protected virtual void InitInstance(CreateEMDocumentArgs args)
    {
        DataSources = new EMDataSourceEnumerator(this);
        Progress = new SimpleProgress(HandleSimpleProgress);
        PerformanceMonitor = new BriveVik.Common.Logging.PerformanceMonitor();
        // Begin and end of each performance section are also forwarded to the application.
        PerformanceMonitor.CallAtBeginAction = EMApplication.Current.StartPerformanceSection;
        PerformanceMonitor.CallAtEndAction = EMApplication.Current.EndPerformanceSection;
        EMApplication.InitPerformanceMonitor(PerformanceMonitor);
        m_DocumentSettings = new EMDocumentSettings(this);
        m_UndoManager = new UndoManager();
        // These four handlers turn undo activity into the modified state, Changed events and
        // telemetry operations.
        m_UndoManager.Changed += undoManager_Changed;
        m_UndoManager.UndoSkipped += undoManager_UndoSkipped;
        m_UndoManager.StartingOperation += undoManager_StartingOperation;
        m_UndoManager.EndingOperation += undoManager_EndingOperation;
        // The serialization undo manager sits on top of the plain undo manager and is attached to
        // the running object table right after the table is created.
        m_SerializationUndoManager = new SerializationUndoManager(m_UndoManager);
        m_RunningObjectTable = new RunningObjectTable(this);
        m_SerializationUndoManager.Attach(m_RunningObjectTable);
        m_DataManager = new BriveVik.Easymap.App.DataManager.DataManager(this);
        m_DataManager.DataSources.ItemAdded += m_RunningObjectTable.AddItem;
        m_DataManager.DataSources.ItemRemoved += m_RunningObjectTable.RemoveItem;
        ViewManager = new BriveVik.Easymap.App.DataManager.ViewManager(this);
        ViewManager.Views.ItemAdded += m_RunningObjectTable.AddItem;
        ViewManager.Views.ItemRemoved += m_RunningObjectTable.RemoveItem;
        m_NodeManager = new NodeManager(this);
        m_NodeManager.Items.ItemAdded += m_RunningObjectTable.AddItem;
        m_NodeManager.Items.ItemRemoved += m_RunningObjectTable.RemoveItem;
        m_ControlUIManager = new ControlUIManager(this);
        m_ControlUIManager.ControlUIs.ItemAdded += m_RunningObjectTable.AddItem;
        m_ControlUIManager.ControlUIs.ItemRemoved += m_RunningObjectTable.RemoveItem;
        m_DataBindingManager = new DataBindingManager(this);
        m_DataBindingManager.DataBindings.ItemAdded += m_RunningObjectTable.AddItem;
        m_DataBindingManager.DataBindings.ItemRemoved += m_RunningObjectTable.RemoveItem;
        // Copied from the static default at construction, so changing DefaultSortBindingsAfterRead
        // later affects only documents created afterwards.
        SortBindingsAfterRead = DefaultSortBindingsAfterRead;
        m_AnalysisManager = new AnalysisManager(this);
        m_AnalysisManager.Items.ItemAdded += m_RunningObjectTable.AddItem;
        m_AnalysisManager.Items.ItemRemoved += m_RunningObjectTable.RemoveItem;
        m_ReportsManager = new ReportsManager(this);
        m_ReportsManager.Items.ItemAdded += m_RunningObjectTable.AddItem;
        m_ReportsManager.Items.ItemRemoved += m_RunningObjectTable.RemoveItem;
        m_AggregationStructureManager = new AggregationStructureManager(this);
        m_AggregationStructureManager.Items.ItemAdded += m_RunningObjectTable.AddItem;
        m_AggregationStructureManager.Items.ItemRemoved += m_RunningObjectTable.RemoveItem;
        m_GeocodeManager = new BriveVik.Easymap.App.Geocoder.GeocodeManager(this);
        m_DocumentProperties = new BriveVik.Easymap.App.Document.DocumentProperties();
        m_RowStateManager = new BriveVik.Easymap.App.DataManager.RowStateManager(this);
        m_DockingConfigManager = new DockingConfigManager(this);
        m_MatchCalculator = new MatchCalculator();
        m_MatchCalculator.PerformanceMonitor = PerformanceMonitor;
        m_documentBoundProgressReporter = new DocumentBoundProgressReporter(this);
        RuntimeLicenseState = args.RuntimeLicenseState;
        IsCreatedFormObjectmodel = args.IsCreatedFromObjectModel;
        // A file moniker without a name marks the document as the default document;
        // InternalCreateDefaultDoc builds its moniker with a null name.
        if (args.FileMoniker != null && args.FileMoniker.Name == null)
        {
            IsDefaultDoc = true;
        }
        if (args.FileMoniker != null)
        {
            IsRestored = args.FileMoniker.IsRestored;
        }
        AutosaveOptions = new BriveVik.Easymap.App.Autosave.AutosaveOptions();
        // Setting the last autosave to now makes the autosave interval count from the document's
        // creation.
        AutosaveOptions.LastAutosave = DateTime.Now;
        // Re-initialises the performance monitor whenever the global performance logging setting
        // changes; Dispose unsubscribes it through the saved field.
        m_EnablePerformanceLoggingChangedHandler = delegate
        {
            EMApplication.InitPerformanceMonitor(PerformanceMonitor);
        };
        GlobalSettings.Current.EnablePerformanceLoggingChanged += m_EnablePerformanceLoggingChangedHandler;
        // From here on this document owns the temporary files listed in the arguments and deletes
        // them in Dispose.
        m_cleanupTempFiles.AddRange(args.CleanupTempFiles);
    }

    /// <summary>
    /// Applies DocumentSettings.UseUndo. When undo ends up disabled, the existing history is
    /// cleared through the clear-undo command without messages, and only if the command reports
    /// itself enabled; the returned task is checked with AssertCompleted. Returns at once when
    /// there is no undo manager.
    /// </summary>
    internal void UpdateUndoEnabled()
    {
        if (m_UndoManager == null)
        {
            return;
        }
        m_UndoManager.Enabled = DocumentSettings.UseUndo;
        if (!m_UndoManager.Enabled)
        {
            BriveVik.Easymap.App.Diagnostics.Commands.CommandUndoLeeren clearUndoCommand = new BriveVik.Easymap.App.Diagnostics.Commands.CommandUndoLeeren
            {
                Document = this,
                ShowMessages = false
            };
            if (clearUndoCommand.Enabled)
            {
                clearUndoCommand.ExecuteAsync(Form, false).AssertCompleted();
            }
        }
    }

    /// <summary>
    /// Empties the selection of the first property view found under the node manager. Close calls
    /// this before it checks Modified.
    /// </summary>
    private void FinishEditingMode()
    {
        BriveVik.Easymap.Controls.PropertyView.PropertyView propertyView = LTComponentHelper.FindFirstByType<BriveVik.Easymap.Controls.PropertyView.PropertyView>(NodeManager, false);
        if (propertyView != null)
        {
            propertyView.SelectectedObjects = new object[0];
        }
    }

    public bool IsDisposed
    {
        get
        {
            return m_isDisposed;
        }
    }

    /// <summary>
    /// Tears the document down at most once. Pending deferred actions run first, then further ones
    /// are ignored until the finally block, so nothing deferred runs against half-disposed
    /// managers. Each manager is disposed in its own try/catch and nulled, so one failing manager
    /// does not stop the rest; errors are only traced. Afterwards the Find methods and most manager
    /// properties return null, and Modified reports false.
    /// </summary>
    public void Dispose()
    {
        if (m_isDisposed)
        {
            return;
        }
        Trace.TraceWarning($"Kartenmappe '{Filename}' wird geschlossen");
        m_isDisposed = true;
        // Muting Modified keeps the teardown below from setting it or raising ModifiedChanged.
        IgnoreModified = true;
        m_LastUndoContainer = 0;
        Changed = null;
        GlobalSettings.Current.EnablePerformanceLoggingChanged -= m_EnablePerformanceLoggingChangedHandler;
        // Closes the file stream the document still holds, releasing the file.
        SetCurrentStream(null);
        // Opens a "$Load" undo container. Containers whose names start with "$" get no telemetry
        // operation in undoManager_StartingOperation.
        BeginInitUndoManager();
        Deferrer.RunPendingActions();
        Deferrer.BeginIgnoreActions();
        try
        {
            if (RuntimeLicenseState != null)
            {
                RuntimeLicenseState.Uninitialize();
                RuntimeLicenseState = null;
            }
            try
            {
                // Maps stop painting before the components they show are disposed.
                foreach (BriveVik.Easymap.Controls.MapView item in FindTypedObject(typeof(BriveVik.Easymap.Controls.MapView), false))
                {
                    if (item != null && item.MapContainer != null)
                    {
                        item.MapContainer.EnablePaint = false;
                    }
                }
            }
            catch (Exception error)
            {
                TraceHelper.TraceError(error);
            }
            try
            {
                // Change events of all live components are suspended so the disposal of managers
                // below does not set off change notifications.
                foreach (LTComponent component in FindTypedObject(typeof(LTComponent), false))
                {
                    if (component != null)
                    {
                        component.SuspendChangedEvent();
                    }
                }
            }
            catch (Exception error2)
            {
                TraceHelper.TraceError(error2);
            }
            // The wrapper object, when disposable, is disposed and detached.
            IWrapperObject wrapperObject = this;
            if (wrapperObject.Wrapper != null && wrapperObject.Wrapper is IDisposable)
            {
                ((IDisposable)wrapperObject.Wrapper).Dispose();
                wrapperObject.Wrapper = null;
            }
            if (m_Commands != null)
            {
                m_Commands.Dispose();
                m_Commands = null;
            }
            try
            {
                if (m_ControlUIManager != null)
                {
                    m_ControlUIManager.Dispose();
                }
            }
            catch (Exception error3)
            {
                TraceHelper.TraceError(error3);
            }
            m_ControlUIManager = null;
            try
            {
                if (m_RowStateManager != null)
                {
                    m_RowStateManager.Dispose();
                }
            }
            catch (Exception error4)
            {
                TraceHelper.TraceError(error4);
            }
            m_RowStateManager = null;
            try
            {
                if (m_DataBindingManager != null)
                {
                    m_DataBindingManager.Dispose();
                }
            }
            catch (Exception error5)
            {
                TraceHelper.TraceError(error5);
            }
            m_DataBindingManager = null;
            try
            {
                if (m_AnalysisManager != null)
                {
                    m_AnalysisManager.Dispose();
                }
            }
            catch (Exception error6)
            {
                TraceHelper.TraceError(error6);
            }
            m_AnalysisManager = null;
            try
            {
                if (m_ReportsManager != null)
                {
                    m_ReportsManager.Dispose();
                }
            }
            catch (Exception error7)
            {
                TraceHelper.TraceError(error7);
            }
            m_ReportsManager = null;
            try
            {
                if (m_NodeManager != null)
                {
                    m_NodeManager.Dispose();
                }
            }
            catch (Exception error8)
            {
                TraceHelper.TraceError(error8);
            }
            m_NodeManager = null;
            try
            {
                if (m_AggregationStructureManager != null)
                {
                    m_AggregationStructureManager.Dispose();
                }
            }
            catch (Exception error9)
            {
                TraceHelper.TraceError(error9);
            }
            m_AggregationStructureManager = null;
            try
            {
                if (ViewManager != null)
                {
                    ViewManager.Dispose();
                }
            }
            catch (Exception error10)
            {
                TraceHelper.TraceError(error10);
            }
            ViewManager = null;
            try
            {
                if (m_GeocodeManager != null)
                {
                    m_GeocodeManager.Dispose();
                }
            }
            catch (Exception error11)
            {
                TraceHelper.TraceError(error11);
            }
            m_GeocodeManager = null;
            try
            {
                if (m_DataManager != null)
                {
                    m_DataManager.Dispose();
                }
            }
            catch (Exception error12)
            {
                TraceHelper.TraceError(error12);
            }
            m_DataManager = null;
            Form = null;
            try
            {
                if (m_SerializationUndoManager != null)
                {
                    m_SerializationUndoManager.Dispose();
                }
            }
            catch (Exception error13)
            {
                TraceHelper.TraceError(error13);
            }
            m_SerializationUndoManager = null;
            try
            {
                if (m_UndoManager != null)
                {
                    m_UndoManager.Dispose();
                }
            }
            catch (Exception error14)
            {
                TraceHelper.TraceError(error14);
            }
            m_UndoManager = null;
            try
            {
                if (m_RunningObjectTable != null)
                {
                    m_RunningObjectTable.Dispose();
                }
            }
            catch (Exception error15)
            {
                TraceHelper.TraceError(error15);
            }
            m_RunningObjectTable = null;
            try
            {
                if (m_DockingConfigManager != null)
                {
                    m_DockingConfigManager.Dispose();
                }
            }
            catch (Exception error16)
            {
                TraceHelper.TraceError(error16);
            }
            m_DockingConfigManager = null;
            try
            {
                if (m_DocumentProperties != null)
                {
                    m_DocumentProperties.Dispose();
                }
            }
            catch (Exception error17)
            {
                TraceHelper.TraceError(error17);
            }
            try
            {
                if (m_DocumentSettings != null)
                {
                    m_DocumentSettings.Dispose();
                }
            }
            catch (Exception error18)
            {
                TraceHelper.TraceError(error18);
            }
            // Registered services and all event subscribers are dropped so they no longer keep
            // references to or from this document.
            Services.Clear();
            m_RelativePath = null;
            this.ModifiedChanged = null;
            this.ViewStateChanged = null;
            this.Changed = null;
            AfterCreateDocument = null;
            this.BeginFreezeUI = null;
            this.EndFreezeUI = null;
            // Temp files that cannot be deleted stay in the list; the failure is traced and
            // reported, not thrown.
            CleanupTempFiles(m_cleanupTempFiles);
        }
        finally
        {
            // Balances BeginIgnoreActions even when the teardown throws, so the deferrer accepts
            // actions again for other documents.
            Deferrer.EndIgnoreActions();
        }
    }

    /// <summary>
    /// License state taken from the creation arguments; Dispose uninitialises it and sets it to
    /// null.
    /// </summary>
    internal BriveVik.Easymap.App.Doc.Licenses.RuntimeLicenseState RuntimeLicenseState { get; private set; }

    /// <summary>
    /// Always false here; derived documents can override it.
    /// </summary>
    public virtual bool AmIServerDoc
    {
        get
        {
            return false;
        }
    }

    public string InitialPageName
    {
        get
        {
            return m_SavedActivePageName;
        }
    }

    public IEMForm Form
    {
        get
        {
            return m_MainForm;
        }
        internal set
        {
            m_MainForm = value;
        }
    }

    /// <summary>
    /// Null when the form does not implement the main form interface; the status bar, docking and
    /// progress code only work through this property.
    /// </summary>
    public IEMMainForm MainForm
    {
        get
        {
            return m_MainForm as IEMMainForm;
        }
    }

    /// <summary>
    /// Autosave bookkeeping; the Modified setter mirrors every accepted value into
    /// AutosaveModified.
    /// </summary>
    internal BriveVik.Easymap.App.Autosave.AutosaveOptions AutosaveOptions { get; private set; }

    /// <summary>
    /// False when neither the raw flag nor IsRestored is set; otherwise false only once the
    /// document is disposed or closed. A restored document therefore counts as modified until it is
    /// saved, even without edits.
    /// </summary>
    public bool Modified
    {
        get
        {
            if (!m_Modified && !m_IsRestored)
            {
                return false;
            }
            if (m_isDisposed)
            {
                return false;
            }
            return !m_IsClosed;
        }
        // While IgnoreModified is set, the value is dropped entirely. Otherwise autosave always
        // gets the value, and ModifiedChanged fires only when the raw flag actually flips.
        set
        {
            if (!m_bIgnoreModified)
            {
                bool modified = m_Modified;
                m_Modified = value;
                AutosaveOptions.AutosaveModified = value;
                if (modified != value && this.ModifiedChanged != null)
                {
                    this.ModifiedChanged(this, EventArgs.Empty);
                }
            }
        }
    }

    /// <summary>
    /// Set in InitInstance when the file moniker has no name.
    /// </summary>
    public bool IsDefaultDoc { get; set; }

    public event EventHandler ModifiedChanged;

    public bool IgnoreModified
    {
        get
        {
            return m_bIgnoreModified;
        }
        set
        {
            m_bIgnoreModified = value;
        }
    }

    /// <summary>
    /// The setter also raises ModifiedChanged on a real change, so listeners to that event see
    /// read-only changes too.
    /// </summary>
    public bool ReadOnly
    {
        get
        {
            return m_ReadOnly;
        }
        internal set
        {
            bool readOnly = m_ReadOnly;
            m_ReadOnly = value;
            if (readOnly != m_ReadOnly && this.ModifiedChanged != null)
            {
                this.ModifiedChanged(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Set by SetCurrentStream from the reader type and forced to ZipArchive for default documents;
    /// Save passes it to CreateWriter.
    /// </summary>
    public EMDocumentFileFormat DocumentFileFormat
    {
        get
        {
            return m_DocumentFileFormat;
        }
        set
        {
            m_DocumentFileFormat = value;
        }
    }

    /// <summary>
    /// The setter raises ModifiedChanged on a real change, since IsRestored also affects the
    /// Modified getter.
    /// </summary>
    public bool IsRestored
    {
        get
        {
            return m_IsRestored;
        }
        internal set
        {
            bool isRestored = m_IsRestored;
            m_IsRestored = value;
            if (isRestored != m_IsRestored && this.ModifiedChanged != null)
            {
                this.ModifiedChanged(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Taken from the reader while a stream is held; after a save it is set to whether the file is
    /// a local copy of a remote file.
    /// </summary>
    public bool IsRemote
    {
        get
        {
            return m_IsRemote;
        }
        private set
        {
            m_IsRemote = value;
        }
    }

    /// <summary>
    /// Comes from an archive reader when loading, or from an embedding writer in InitStreamWriter;
    /// once true, later saves embed as well.
    /// </summary>
    public bool EmbedFiles
    {
        get
        {
            return m_EmbedFiles;
        }
        private set
        {
            m_EmbedFiles = value;
        }
    }

    public bool IsCreatedFormObjectmodel { get; set; }

    /// <summary>
    /// Reads false without a form. The setter needs a form: showing attaches the view before
    /// Form.Show, hiding detaches it after Form.Hide, and nothing happens when the visibility
    /// already matches.
    /// </summary>
    public bool Show
    {
        get
        {
            if (Form == null)
            {
                return false;
            }
            return Form.Visible;
        }
        set
        {
            if (Form.Visible != value)
            {
                if (value)
                {
                    ((IDocumentViewState)this).AttachView(Form);
                    Form.Show();
                }
                else
                {
                    Form.Hide();
                    ((IDocumentViewState)this).DetachView(Form);
                }
            }
        }
    }

    /// <summary>
    /// Marks the document modified and raises Changed only when a container differs from the one
    /// last seen. With no container, a clear caused by a blocked undo (as DataRefresh starts) keeps
    /// the document modified, while any other change, such as a plain Clear, marks it unmodified.
    /// </summary>
    private void undoManager_Changed(object sender, EventArgs e)
    {
        if (UndoManager.CurrentUndoContainer != null)
        {
            // Containers are told apart by hash code. Example: three Changed events from one
            // container mark modified once, and a fourth from a new container marks it again.
            int hashCode = UndoManager.CurrentUndoContainer.GetHashCode();
            if (m_LastUndoContainer != hashCode)
            {
                m_LastUndoContainer = hashCode;
                SetModified();
                Form.UpdateToolbar();
                FireDocumentChanged();
            }
        }
        else if (e is UndoManager.UndoClearedEventArgs && ((UndoManager.UndoClearedEventArgs)e).UndoWasBlocked)
        {
            // A blocked undo cleared the history while changing the document, so it must still be
            // saved.
            Modified = true;
            Form.UpdateToolbar();
        }
        else
        {
            // This path is how InternalInitProjectDefaults and EndInitialDeferrer, which clear the
            // undo history, also end up with an unmodified document.
            Modified = false;
        }
    }

    /// <summary>
    /// Work the document does of itself (a legend's rebuild, a layout) outside any user's action,
    /// as at opening or painting, records no undo step and leaves the document unmodified; within a
    /// user's action (an open container) it joins that action and false is returned. Calls may be
    /// nested; each true must be balanced by EndUnrecordedChanges.
    /// </summary>
    public bool BeginUnrecordedChanges()
    {
        // Example: the first Begin returns true with depth 1; a nested Begin returns true with
        // depth 2; the first End drops to depth 1 and restores nothing; the second End reaches 0
        // and restores Enabled and IgnoreModified.
        if (UndoManager == null || (m_nUnrecordedChanges == 0 && UndoManager.CurrentUndoContainer?.Closed == false))
        {
            return false;
        }
        if (m_nUnrecordedChanges++ == 0)
        {
            m_bUnrecordedUndoEnabled = UndoManager.Enabled;
            m_bUnrecordedIgnoreModified = IgnoreModified;
            UndoManager.Enabled = false;
            IgnoreModified = true;
        }
        return true;
    }

    /// <summary>
    /// Has no guard of its own: call it only after a BeginUnrecordedChanges that returned true, or
    /// the depth drops below zero and the saved state is never restored.
    /// </summary>
    public void EndUnrecordedChanges()
    {
        if (--m_nUnrecordedChanges == 0)
        {
            IgnoreModified = m_bUnrecordedIgnoreModified;
            UndoManager.Enabled = m_bUnrecordedUndoEnabled;
        }
    }

    /// <summary>
    /// A skipped undo still changed the document, so it is marked modified and Changed is raised
    /// without the container check.
    /// </summary>
    private void undoManager_UndoSkipped(object sender, EventArgs e)
    {
        SetModified();
        FireDocumentChanged();
    }

    /// <summary>
    /// Starts a telemetry operation, tagged with the document's name and caption, for every
    /// user-named container. Containers with no name or a name starting with "$", such as "$Load",
    /// are skipped.
    /// </summary>
    private void undoManager_StartingOperation(object sender, UndoManager.UndoContainerEventArgs e)
    {
        if (e.UndoContainer.Name?.StartsWith("$") ?? true)
        {
            return;
        }
        ITelemetryOperation telemetryOperation = Telemetry.StartOperation(e.UndoContainer.Name);
        telemetryOperation.Properties["DocumentName"] = Name;
        telemetryOperation.Properties["DocumentCaption"] = Caption;
        e.UndoContainer.Operation = telemetryOperation;
    }

    /// <summary>
    /// Marks cancelled operations, closes the telemetry operation and detaches it from the
    /// container.
    /// </summary>
    private void undoManager_EndingOperation(object sender, UndoManager.UndoContainerEventArgs e)
    {
        if (e.UndoContainer?.Operation is ITelemetryOperation telemetryOperation)
        {
            if (e.Canceled)
            {
                telemetryOperation.Properties["Canceled"] = true.ToString();
            }
            telemetryOperation.Dispose();
        }
        e.UndoContainer.Operation = null;
    }

    public event EventHandler Changed;

    /// <summary>
    /// Does nothing while m_ChangedEnabled is off, that is during reading and default-document
    /// patching. Exceptions from handlers are traced and reported, not thrown to the caller.
    /// </summary>
    public void FireDocumentChanged()
    {
        try
        {
            if (m_ChangedEnabled && this.Changed != null)
            {
                this.Changed(this, EventArgs.Empty);
            }
        }
        catch (Exception error)
        {
            TraceHelper.TraceAndReportError("FireDocumentChanged", error);
        }
    }

    public void SetModified()
    {
        Modified = true;
    }

    public EMDocumentSettings DocumentSettings
    {
        get
        {
            return m_DocumentSettings;
        }
    }

    public UndoManager UndoManager
    {
        get
        {
            return m_UndoManager;
        }
    }

    public BriveVik.Easymap.App.DataManager.DataManager DataManager
    {
        get
        {
            return m_DataManager;
        }
    }

    /// <summary>
    /// Unlike the other managers this is an auto-property; Dispose sets it to null.
    /// </summary>
    public BriveVik.Easymap.App.DataManager.ViewManager ViewManager { get; protected set; }

    public NodeManager NodeManager
    {
        get
        {
            return m_NodeManager;
        }
    }

    public AnalysisManager AnalysisManager
    {
        get
        {
            return m_AnalysisManager;
        }
    }

    public ReportsManager ReportsManager
    {
        get
        {
            return m_ReportsManager;
        }
    }

    public ControlUIManager ControlUIManager
    {
        get
        {
            return m_ControlUIManager;
        }
    }

    public DataBindingManager DataBindingManager
    {
        get
        {
            return m_DataBindingManager;
        }
    }

    public AggregationStructureManager AggregationStructureManager
    {
        get
        {
            return m_AggregationStructureManager;
        }
    }

    public BriveVik.Easymap.App.Geocoder.GeocodeManager GeocodeManager
    {
        get
        {
            return m_GeocodeManager;
        }
    }

    public RunningObjectTable RunningObjectTable
    {
        get
        {
            return m_RunningObjectTable;
        }
    }

    public BriveVik.Easymap.App.Document.DocumentProperties DocumentProperties
    {
        get
        {
            return m_DocumentProperties;
        }
    }

    public BriveVik.Easymap.App.DataManager.RowStateManager RowStateManager
    {
        get
        {
            return m_RowStateManager;
        }
    }

    public DockingConfigManager DockingConfigManager
    {
        get
        {
            return m_DockingConfigManager;
        }
    }

    public MatchCalculator MatchCalculator
    {
        get
        {
            return m_MatchCalculator;
        }
    }

    public BriveVik.Common.Logging.PerformanceMonitor PerformanceMonitor { get; private set; }

    /// <summary>
    /// Enumerator over the document's data components, created in InitInstance;
    /// DbgCheckBatchUpdateRunning walks it.
    /// </summary>
    public IEnumerable<ILTComponent> DataSources { get; private set; }

    /// <summary>
    /// Debug aid: shows a message box for every data source still inside a batch update. Returns at
    /// once when the static switch is off or no enumerator exists.
    /// </summary>
    public void DbgCheckBatchUpdateRunning()
    {
        if (!DoDbgCheckBatchUpdateRunning || DataSources == null)
        {
            return;
        }
        foreach (ILTComponent dataSource in DataSources)
        {
            if (dataSource is DataSource batchSource && ((DataSourceBase)batchSource).DataBatchUpdateRunning)
            {
                MessageBox.Show(Form, "DEBUG: DataBatchUpdateRunning:" + ((LTComponent)batchSource).Caption, Application.ProductName);
            }
        }
    }

    /// <summary>
    /// Answers a fixed list of types first, then the Winforms service registry, then the
    /// per-document Services collection, and returns null when none has the type. Several answers
    /// are new objects on each call (token provider, the duplicate, create and delete component
    /// services), while others are shared or cached.
    /// </summary>
    public object GetService(Type serviceType)
    {
        if (serviceType == typeof(IServiceProvider))
        {
            return this;
        }
        if (serviceType == typeof(EMDocument))
        {
            return this;
        }
        if (serviceType == typeof(BriveVik.Easymap.App.DataManager.DataManager))
        {
            return DataManager;
        }
        // The docking manager exists only on a main form; for other forms this returns null.
        if (serviceType == typeof(DockingManager))
        {
            if (MainForm != null)
            {
                return MainForm.DockingManager;
            }
            return null;
        }
        if (serviceType == typeof(UndoManager) || serviceType == typeof(IUndoTarget))
        {
            return UndoManager;
        }
        if (serviceType == typeof(RelativePath))
        {
            return m_RelativePath;
        }
        if (serviceType == typeof(IWin32Window))
        {
            return Form;
        }
        if (serviceType == typeof(IWindow))
        {
            // Null when there is no form.
            return Form?.ToIWindow();
        }
        if (serviceType == typeof(IPerformanceMonitor) || serviceType == typeof(BriveVik.Common.Logging.PerformanceMonitor))
        {
            return PerformanceMonitor;
        }
        if (serviceType == typeof(IMRUList))
        {
            return BriveVik.Easymap.App.MainForm.GetMRUList();
        }
        if (serviceType == typeof(IXmlStatusLogger))
        {
            return this;
        }
        if (serviceType == typeof(ITokenProvider))
        {
            return new EMClientTokenProvider();
        }
        if (serviceType == typeof(IProgressReporterEx))
        {
            return m_documentBoundProgressReporter;
        }
        if (serviceType == typeof(IProgress))
        {
            return Progress;
        }
        // Created once for the form current at the first request and reused afterwards.
        if (serviceType == typeof(IFileRedirection))
        {
            if (_fileRedirection == null)
            {
                _fileRedirection = new FileRedirection(Form);
            }
            return _fileRedirection;
        }
        if (serviceType == typeof(BriveVik.Services.Licenses.License))
        {
            return EMApplication.Current.License;
        }
        if (serviceType == typeof(IWindowlessHost))
        {
            // The map container of the active page, or null without an active page.
            return ActivePage?.MapContainer;
        }
        if (serviceType == typeof(IPredefinedRasterSystems))
        {
            return BriveVik.WindowlessComponents.Special.Predefined.Raster.PredefinedRasterSystems.PredefinedWmtsServices.Instance;
        }
        if (serviceType == typeof(IDuplicateComponentService))
        {
            return new EMDuplicateComponentService(this);
        }
        if (serviceType == typeof(ICreateComponentService))
        {
            return new EMCreateComponentService(this);
        }
        if (serviceType == typeof(IDeleteComponentService))
        {
            return new EMDeleteComponentService(this);
        }
        if (serviceType == typeof(IPolygonToWktTranslation))
        {
            return BriveVik.Maps.Providers.SHP.Services.PolygonToWktTranslation.Instance;
        }
        // Types not handled above fall through to the Winforms registry and then to the document's
        // own Services.
        object winformsService = WinformsServiceImplementations.Instance.ServiceRegistry.GetService(serviceType);
        if (winformsService != null)
        {
            return winformsService;
        }
        object documentService = Services.GetService(serviceType);
        if (documentService != null)
        {
            return documentService;
        }
        return null;
    }

    public CommandCollection Commands
    {
        get
        {
            return m_Commands;
        }
    }

    /// <summary>
    /// When false, SomeProgressChanged still updates the status bar but never opens the progress
    /// dialog.
    /// </summary>
    public bool EnableProgressDlg
    {
        get
        {
            return m_bEnableProgressDlg;
        }
        set
        {
            m_bEnableProgressDlg = value;
        }
    }

    /// <summary>
    /// True while at least one progress action has started and not finished.
    /// </summary>
    public bool HasProgress
    {
        get
        {
            return (m_runningProgressActions?.Count ?? 0) > 0;
        }
    }

    /// <summary>
    /// Every report made through it arrives in HandleSimpleProgress.
    /// </summary>
    public IProgress Progress { get; private set; }

    /// <summary>
    /// Converts a simple progress report into the event form used by SomeProgressChanged. Cancel
    /// support depends on whether a token source was given, and a finished report carries no token
    /// source, so it cannot cancel anything.
    /// </summary>
    private void HandleSimpleProgress(ProgressArgs args)
    {
        ProgressEventArgs progressEventArgs = new ProgressEventArgs(null, args.CombinedTitle)
        {
            ActionID = args.ActionID,
            CancelSupported = (args.CancellationTokenSource != null)
        };
        progressEventArgs.CancellationTokenSource = (args.Finished ? null : args.CancellationTokenSource);
        progressEventArgs.Percent = args.Percent;
        progressEventArgs.ProgressMarquee = args.ProgressMarquee;
        progressEventArgs.Finished = args.Finished;
        ProgressEventArgs e = progressEventArgs;
        SomeProgressChanged(e.OriginalSender, e);
    }

    /// <summary>
    /// Merges nested progress actions into one display. The first action snapshots the status bar
    /// and may open the dialog; the last one to finish restores the snapshot and closes the dialog.
    /// Example: A starts (list A), B starts inside it (list A, B) and B's text goes to the dialog's
    /// second line; B finishes with two entries, so it is only removed; A finishes as the last
    /// entry, so the status bar is restored and the dialog closes. Runs only on the UI thread of a
    /// visible main form in interactive mode, and errors are traced.
    /// </summary>
    public void SomeProgressChanged(object sender, ProgressEventArgs e)
    {
        try
        {
            MainForm mainForm = m_MainForm as MainForm;
            if (mainForm == null || mainForm.InvokeRequired || !mainForm.Visible || !GlobalConfig.UserInteractive)
            {
                return;
            }
            bool actionAlreadyRunning = m_runningProgressActions.Contains(e.ActionID);
            // The dialog appears only after the document finished its initial load and only when
            // dialogs are enabled; otherwise only the status bar shows progress.
            bool showProgressDialog = EnableProgressDlg && IsDocumentInitializationFinished;
            if (!actionAlreadyRunning)
            {
                // First action of a run: the dialog is opened and the status bar state saved here,
                // before any report changes it.
                if (m_runningProgressActions.Count == 0)
                {
                    if (showProgressDialog)
                    {
                        System.Windows.Forms.Progress.ShowCancel = e.CancelSupported;
                        _Progress = new System.Windows.Forms.Progress(Form, e.Text);
                    }
                    m_strReplacedStatusText = mainForm.StatusBar.GetText();
                    m_bReplacedProgressEnabled = mainForm.StatusBar.ProgressBarEnabled;
                    m_nReplacedProgressValue = mainForm.StatusBar.GetProgress();
                    m_bReplacedProgressMarquee = mainForm.StatusBar.GetProgressMarquee();
                }
                m_runningProgressActions.Add(e.ActionID);
            }
            // The dialog's cancel button follows each report's cancel support.
            if (showProgressDialog && e.CancelSupported != System.Windows.Forms.Progress.ShowCancel)
            {
                System.Windows.Forms.Progress.ShowCancel = e.CancelSupported;
            }
            if (e.Finished)
            {
                // Count 1 or less means the finishing action is the last one running, so the
                // status bar and dialog are restored; an inner action only leaves the list.
                if (m_runningProgressActions.Count <= 1)
                {
                    mainForm.StatusBar.SetText(m_strReplacedStatusText);
                    mainForm.StatusBar.SetProgress(m_nReplacedProgressValue);
                    mainForm.StatusBar.SetProgressMarquee(m_bReplacedProgressMarquee);
                    mainForm.StatusBar.ProgressBarEnabled = m_bReplacedProgressEnabled;
                    m_nReplacedProgressValue = 0;
                    m_bReplacedProgressEnabled = false;
                    if (showProgressDialog)
                    {
                        _Progress?.Dispose();
                        _Progress = null;
                    }
                }
                m_runningProgressActions.Remove(e.ActionID);
                return;
            }
            // Only the outermost action may cancel through the draw-abort check, switch the
            // dialog's percent display or set its token source; nested actions update only texts
            // and the status bar's marquee and percent.
            bool isNestedAction = m_runningProgressActions.Count > 1;
            if (!isNestedAction)
            {
                // The user's abort request on the main form is folded into Cancel.
                e.Cancel |= UserAbortDrawException.ShouldCancelDraw(() => MainForm as Control);
            }
            if (showProgressDialog)
            {
                e.Cancel |= System.Windows.Forms.Progress.CancelRequested;
            }
            // A requested cancel is passed to the report's token source, when it has one.
            if (e.Cancel && e.CancellationTokenSource != null)
            {
                e.CancellationTokenSource.Cancel();
            }
            // The status bar shows each report's text without line breaks.
            mainForm.StatusBar.SetText(e.Text.RemoveNewlinesSpecial());
            if (showProgressDialog)
            {
                // The outermost action owns the dialog's first line and clears the second; nested
                // actions write to the second line.
                if (m_runningProgressActions.IndexOf(e.ActionID) == 0)
                {
                    System.Windows.Forms.Progress.SetAction(e.Text);
                    System.Windows.Forms.Progress.SetAction2(null);
                }
                else
                {
                    System.Windows.Forms.Progress.SetAction2(e.Text);
                }
            }
            // During the initial load the status bar's progress bar is switched on for the
            // outermost action once it reports a percent or marquee.
            if (!isNestedAction && !IsDocumentInitializationFinished && (e.Percent.HasValue || e.ProgressMarquee == true))
            {
                mainForm.StatusBar.ProgressBarEnabled = true;
            }
            if (!isNestedAction)
            {
                if (e.Percent.HasValue)
                {
                    System.Windows.Forms.Progress.ShowProgress = true;
                }
                else
                {
                    System.Windows.Forms.Progress.ShowProgress = false;
                }
                System.Windows.Forms.Progress.SetCancellationTokenSource(e.CancellationTokenSource);
            }
            if (e.ProgressMarquee.HasValue)
            {
                mainForm.StatusBar.SetProgressMarquee(e.ProgressMarquee.Value);
            }
            if (e.Percent.HasValue)
            {
                // Percent is truncated to an int for the status bar, so 42.9 shows as 42, while
                // the dialog gets the full value.
                mainForm.StatusBar.SetProgress((int)e.Percent.Value);
                if (showProgressDialog)
                {
                    System.Windows.Forms.Progress.SetPercentReady(e.Percent.Value);
                }
            }
        }
        catch (Exception error)
        {
            TraceHelper.TraceError(error);
        }
    }

    public void EnableProgressBackground()
    {
        MainForm mainForm = m_MainForm as MainForm;
        if (mainForm != null && !mainForm.InvokeRequired && mainForm.Visible)
        {
            mainForm.StatusBar.EnableProgressBarBackground();
        }
    }

    public void DisableProgressBackground()
    {
        MainForm mainForm = m_MainForm as MainForm;
        if (mainForm != null && !mainForm.InvokeRequired && mainForm.Visible)
        {
            mainForm.StatusBar.DisableProgressBarBackground();
            mainForm.StatusBar.SetTextBackground("");
        }
    }

    /// <summary>
    /// The progress fraction is scaled to a percent and truncated, so 0.425 becomes 42; nothing
    /// happens off the UI thread or when the main form is hidden.
    /// </summary>
    public void SetProgressBackground(float progress, string text)
    {
        MainForm mainForm = m_MainForm as MainForm;
        if (mainForm != null && !mainForm.InvokeRequired && mainForm.Visible)
        {
            mainForm.StatusBar.SetProgressBackground((int)(progress * 100f));
            mainForm.StatusBar.SetTextBackground(text);
        }
    }

    /// <summary>
    /// Disposed in Dispose when it implements IDisposable.
    /// </summary>
    object IWrapperObject.Wrapper { get; set; }

    /// <summary>
    /// True only for a weak analysis-to-data-source binding with both ends set whose target object
    /// is an area text analysis; every other binding gives false.
    /// </summary>
    public bool DoCopyIfInsideCopy(IDataBinding db)
    {
        if (db is AnalysisDataSourceWeakBinding analysisDataSourceWeakBinding && analysisDataSourceWeakBinding.BindFrom != null && analysisDataSourceWeakBinding.BindTo != null)
        {
            return FindNamedObject(analysisDataSourceWeakBinding.BindTo) is AreatextAnalysis;
        }
        return false;
    }

    public event DeleteObjectEventHandler ObjectsDeleting;

    /// <summary>
    /// Raised before components are deleted; handlers get the same argument object that is later
    /// passed to RaiseObjectsDeleted.
    /// </summary>
    internal void RaiseObjectsDeleting(DeleteObjectEventArgs e)
    {
        if (this.ObjectsDeleting != null)
        {
            this.ObjectsDeleting(this, e);
        }
    }

    public event DeleteObjectEventHandler ObjectsDeleted;

    internal void RaiseObjectsDeleted(DeleteObjectEventArgs e)
    {
        if (this.ObjectsDeleted != null)
        {
            this.ObjectsDeleted(this, e);
        }
    }

    internal event EventHandler<FreezeUIEventArgs> BeginFreezeUI;

    /// <summary>
    /// The document saves and mutes its own undo and modified state before the handlers run, and
    /// RaiseEndFreezeUI restores it after the handlers, so the two nest like brackets around each
    /// other.
    /// </summary>
    internal void RaiseBeginFreezeUI(FreezeUIContext c)
    {
        EMDocument_BeginFreezeUI(c);
        if (this.BeginFreezeUI != null)
        {
            this.BeginFreezeUI(this, new FreezeUIEventArgs(c));
        }
    }

    internal event EventHandler<FreezeUIEventArgs> EndFreezeUI;

    internal void RaiseEndFreezeUI(FreezeUIContext c)
    {
        if (this.EndFreezeUI != null)
        {
            this.EndFreezeUI(this, new FreezeUIEventArgs(c));
        }
        EMDocument_EndFreezeUI(c);
    }

    /// <summary>
    /// Restores from the context what EMDocument_BeginFreezeUI stored; when nothing was stored the
    /// defaults apply, undo enabled and modified not ignored.
    /// </summary>
    private void EMDocument_EndFreezeUI(FreezeUIContext c)
    {
        if (UndoManager != null)
        {
            UndoManager.Enabled = c.Properties["Document.UndoManager.Enabled", true];
        }
        IgnoreModified = c.Properties["Document.IgnoreModified", false];
    }

    /// <summary>
    /// Undo and modified tracking are switched off for the freeze and their previous values kept in
    /// the context properties.
    /// </summary>
    private void EMDocument_BeginFreezeUI(FreezeUIContext c)
    {
        if (UndoManager != null)
        {
            c.Properties["Document.UndoManager.Enabled", true] = UndoManager.Enabled;
            UndoManager.Enabled = false;
        }
        c.Properties["Document.IgnoreModified", false] = IgnoreModified;
        IgnoreModified = true;
    }

    public void Export(string filename, WindowlessComponent component, int height, int dpi)
    {
        EMDocumentFunctionsHelper.Export(this, filename, component, height, dpi);
    }

    public void Export(string filename, BaseImageFormat format, WindowlessComponent component, int height, int dpi, bool exportPaper = false)
    {
        EMDocumentFunctionsHelper.Export(this, filename, format, component, height, dpi, exportPaper);
    }

    /// <summary>
    /// The print helper gets an empty string as its second argument.
    /// </summary>
    public void Print(BriveVik.Easymap.Controls.MapView mv, EMDruckbereich druckbereich, BriveVik.WindowlessComponents.Special.Predefined.Reporting.ReportComponent report)
    {
        EMDocumentFunctionsHelper.Print(this, "", mv, druckbereich, report);
    }

    /// <summary>
    /// Starts a blocking undo; with the warning, the refresh goes on only if the user answers Yes.
    /// Refreshable geographic layers are closed and reopened before the data manager refreshes, and
    /// the blocking undo always ends in the finally block. A blocking undo clears the history,
    /// which makes undoManager_Changed keep the document modified.
    /// </summary>
    public void DataRefresh(bool showWarningMessage = true)
    {
        SetStatus(Document_Resources.Datenbindung);
        if (showWarningMessage)
        {
            if (UndoManager.BeginBlockingUndo(Form, Properties.Resources.DatenAktualisieren) != DialogResult.Yes)
            {
                return;
            }
        }
        else
        {
            UndoManager.BeginBlockingUndo(Properties.Resources.DatenAktualisieren);
        }
        try
        {
            EMGeographicLayer.CloseRefreshableMaps(NodeManager);
            EMGeographicLayer.ReopenRefreshableMaps(NodeManager);
            DataManager.Refresh(true);
        }
        finally
        {
            UndoManager.EndBlockingUndo();
        }
    }

    public event EventHandler ActivePageChanged;

    /// <summary>
    /// The getter prefers the page set through the setter and otherwise asks the form. The setter
    /// ignores an unchanged value and raises ActivePageChanged only when a form exists to receive
    /// the page.
    /// </summary>
    public BriveVik.Easymap.Controls.MapView ActivePage
    {
        get
        {
            if (m_ActivePage != null)
            {
                return m_ActivePage;
            }
            if (Form == null)
            {
                return null;
            }
            return Form.ActivePage;
        }
        set
        {
            if (!(m_ActivePage == value))
            {
                m_ActivePage = value;
                if (Form != null)
                {
                    Form.ActivePage = value;
                    if (this.ActivePageChanged != null)
                    {
                        this.ActivePageChanged(this, EventArgs.Empty);
                    }
                }
            }
        }
    }

    public void ExportData(IDataExportProvider provider, IEnumerable<IDataSourceProvider> dataSources)
    {
        EMDocumentFunctionsHelper.ExportData(this, provider, dataSources);
    }

    bool IDocumentViewState.Show
    {
        get
        {
            return Show;
        }
        set
        {
            Show = value;
        }
    }

    /// <summary>
    /// Attaching any view other than the main form first hides this document's own form. A null
    /// view is ignored, in AttachView and DetachView alike.
    /// </summary>
    void IDocumentViewState.AttachView(object view)
    {
        if (view != null)
        {
            if (!(view is MainForm))
            {
                Show = false;
            }
            m_ViewAttached = true;
            FireViewStateChanged();
        }
    }

    void IDocumentViewState.DetachView(object view)
    {
        if (view != null)
        {
            m_ViewAttached = false;
            FireViewStateChanged();
        }
    }

    bool IDocumentViewState.ViewAttached
    {
        get
        {
            return m_ViewAttached;
        }
    }

    /// <summary>
    /// Private backing event, exposed only through the explicit IDocumentViewState event below.
    /// </summary>
    private event EventHandler ViewStateChanged;

    private void FireViewStateChanged()
    {
        if (this.ViewStateChanged != null)
        {
            this.ViewStateChanged(this, EventArgs.Empty);
        }
    }

    event EventHandler IDocumentViewState.ViewStateChanged
    {
        add
        {
            ViewStateChanged += value;
        }
        remove
        {
            ViewStateChanged -= value;
        }
    }

    /// <summary>
    /// ReadPersistentProperties reads a stored name but does not assign it, so two loads of the
    /// same file get different names.
    /// </summary>
    [Description("Sessionweit gleichbleibender ID des Dokuments. Der Name wird nicht serialisiert. 2 unterschidliche Instanzen eines kopierten Projekts haben somit unterschiedliche Namen")]
    public string Name
    {
        get
        {
            return m_name;
        }
        set
        {
            m_name = value;
        }
    }

    [Description("Die Name-Property wurde über den Doc-Name der Kommandozeile definiert.")]
    public bool NameGivenByCommandLine
    {
        get
        {
            return m_bNameGivenByCommandLine;
        }
        set
        {
            m_bNameGivenByCommandLine = value;
        }
    }

    /// <summary>
    /// Writes the node manager's caption as well, so it needs a node manager; InitInstance must
    /// have run first.
    /// </summary>
    public string Title
    {
        get
        {
            return m_Title;
        }
        set
        {
            m_Title = value;
            NodeManager.Caption = m_Title;
        }
    }

    public string Caption
    {
        get
        {
            return Title;
        }
        set
        {
            Title = value;
        }
    }

    public Version DocVersion
    {
        get
        {
            return m_DocVersion;
        }
    }

    public Version LastCompatibleDocVersion
    {
        get
        {
            return m_LastCompatibleDocVersion;
        }
    }

    /// <summary>
    /// A new name clears ReadOnly and IsRestored and closes the held stream; the same name only
    /// recomputes the title. An empty name or a .tmp extension (compared as written) gives the
    /// default title; otherwise the name without folder and extension is used, so
    /// "D:\maps\Region.ext" gives "Region".
    /// </summary>
    public string Filename
    {
        get
        {
            return m_Filename;
        }
        set
        {
            if (m_Filename != value)
            {
                m_Filename = value;
                ReadOnly = false;
                IsRestored = false;
                SetCurrentStream(null);
            }
            m_Filename = value;
            if (string.IsNullOrEmpty(m_Filename) || Path.GetExtension(m_Filename) == ".tmp")
            {
                Title = Properties.Resources.DocumentTitle;
            }
            else
            {
                Title = UrlPath.GetFileNameWithoutExtension(m_Filename);
            }
        }
    }

    /// <summary>
    /// Like the other document property setters below, it marks the document modified only on a
    /// real change; with IgnoreModified on, the value still changes but the flag does not.
    /// </summary>
    public string CreatedBy
    {
        get
        {
            return m_CreatedBy;
        }
        set
        {
            if (!(m_CreatedBy == value))
            {
                m_CreatedBy = value;
                SetModified();
            }
        }
    }

    public string LastSavedBy
    {
        get
        {
            return m_LastSavedBy;
        }
    }

    public DateTime CreateDate
    {
        get
        {
            return m_CreateDate;
        }
    }

    public DateTime LastSavedDate
    {
        get
        {
            return m_LastSavedDate;
        }
    }

    /// <summary>
    /// Filled with the running application's version when nothing was read, so a new document
    /// reports the version it was created with.
    /// </summary>
    public string CreateAppVersion
    {
        get
        {
            if (string.IsNullOrEmpty(m_CreateAppVersion))
            {
                m_CreateAppVersion = EMApplication.AppVersion.ToString();
            }
            return m_CreateAppVersion;
        }
    }

    public string DocSubject
    {
        get
        {
            return m_DocSubject;
        }
        set
        {
            if (!(m_DocSubject == value))
            {
                m_DocSubject = value;
                SetModified();
            }
        }
    }

    public string DocComments
    {
        get
        {
            return m_DocComments;
        }
        set
        {
            if (!(m_DocComments == value))
            {
                m_DocComments = value;
                SetModified();
            }
        }
    }

    public string DocTitle
    {
        get
        {
            return m_DocTitle;
        }
        set
        {
            if (!(m_DocTitle == value))
            {
                m_DocTitle = value;
                SetModified();
            }
        }
    }

    public string DocKeywords
    {
        get
        {
            return m_DocKeywords;
        }
        set
        {
            if (!(m_DocKeywords == value))
            {
                m_DocKeywords = value;
                SetModified();
            }
        }
    }

    public string DocCategory
    {
        get
        {
            return m_DocCategory;
        }
        set
        {
            if (!(m_DocCategory == value))
            {
                m_DocCategory = value;
                SetModified();
            }
        }
    }

    public string DocStatus
    {
        get
        {
            return m_DocStatus;
        }
        set
        {
            if (!(m_DocStatus == value))
            {
                m_DocStatus = value;
                SetModified();
            }
        }
    }

    /// <summary>
    /// Read-only here; WriteDocProps raises it when a modified document is saved.
    /// </summary>
    public int DocRevision
    {
        get
        {
            return m_DocRevision;
        }
    }

    /// <summary>
    /// When false, WriteDocProps omits the creator, the last saver and the machine name from the
    /// file.
    /// </summary>
    public bool WriteDocumentProperties
    {
        get
        {
            return m_WriteDocumentProperties;
        }
        set
        {
            if (m_WriteDocumentProperties != value)
            {
                m_WriteDocumentProperties = value;
                SetModified();
            }
        }
    }

    /// <summary>
    /// The getter uses the stored path when it is remote or an existing local folder, and otherwise
    /// the global current export path. The setter ignores empty values, values equal to the stored
    /// path regardless of case, and local folders that do not exist; an accepted value also becomes
    /// the global export path and marks the document modified.
    /// </summary>
    public string DocExportPath
    {
        get
        {
            if (!string.IsNullOrEmpty(m_DocExportPath) && ((UrlPath.IsLocal(m_DocExportPath) && Directory.Exists(m_DocExportPath)) || !UrlPath.IsLocal(m_DocExportPath)))
            {
                return m_DocExportPath;
            }
            return GlobalSettings.Current.CurrentExportPath;
        }
        set
        {
            if (!string.IsNullOrEmpty(value) && (string.IsNullOrEmpty(m_DocExportPath) || !(m_DocExportPath.ToLowerInvariant() == value.ToLowerInvariant())) && (!UrlPath.IsLocal(value) || Directory.Exists(value)))
            {
                m_DocExportPath = value;
                GlobalSettings.Current.CurrentExportPath = value;
                SetModified();
            }
        }
    }

    public EMStandardAnordnung StandardAnordnung
    {
        get
        {
            return m_StandardAnordnung;
        }
        set
        {
            if (m_StandardAnordnung != value)
            {
                m_StandardAnordnung = value;
                SetModified();
            }
        }
    }

    public bool IsInStandardAnordnung
    {
        get
        {
            return _IsInStandardAnordnung;
        }
        set
        {
            if (_IsInStandardAnordnung != value)
            {
                _IsInStandardAnordnung = value;
                SetModified();
            }
        }
    }

    /// <summary>
    /// Read from the file; when writing, the value stored is the current license's demo state, not
    /// this property.
    /// </summary>
    internal bool IsDemoWorkbook { get; set; }

    /// <summary>
    /// Reads the root attributes. A missing DocVersion counts as 9.0.0 and a missing
    /// LastCompatibleDocVersion as DocVersion. A file newer than this code that still declares
    /// itself compatible gets a warning and opens read-only. Example with this code at 12.3.0: a
    /// file at 12.4.0 compatible from 12.3.0 opens read-only, while one at 12.3.0 opens normally.
    /// </summary>
    private void ReadPersistentProperties(LTXmlReaderHelper LTReader)
    {
        m_Title = LTReader.GetAttribute("Title");
        string storedName = LTReader.GetAttribute("Name", m_name);
        m_DocVersion = new Version(LTReader.GetAttribute("DocVersion", "9.0.0"));
        m_LastCompatibleDocVersion = new Version(LTReader.GetAttribute("LastCompatibleDocVersion", m_DocVersion.ToString()));
        string appFileVersion = LTReader.GetAttribute("AppFileVersion", null);
        if (!string.IsNullOrEmpty(appFileVersion))
        {
            LastSavedAppVersion = new Version(appFileVersion);
        }
        if (m_DocVersion > EMDocumentVersion && m_LastCompatibleDocVersion <= EMDocumentVersion)
        {
            string lastSavedVersionText = "";
            if (LastSavedAppVersion != null)
            {
                lastSavedVersionText = LastSavedAppVersion.ToString(3);
            }
            string warningTitle = string.Format(Properties.Resources.InfoCompatibleDocVersionTitle, lastSavedVersionText);
            Trace.TraceWarning(warningTitle);
            LTReader.AddStatusInfo(XmlStatusInfoType.Warning, warningTitle, Properties.Resources.InfoCompatibleDocVersionDescription);
            ReadOnly = true;
        }
        // The old folder comes from the Filename stored in the file, the new one from the current
        // Filename; if extracting a folder fails, the old path stays as stored and the new one
        // stays null.
        string oldDocumentPath = LTReader.GetAttribute("Filename");
        try
        {
            oldDocumentPath = (string.IsNullOrEmpty(oldDocumentPath) ? "" : UrlPath.GetDirectoryName(oldDocumentPath));
        }
        catch
        {
        }
        string newDocumentPath = null;
        try
        {
            newDocumentPath = (string.IsNullOrEmpty(Filename) ? "" : UrlPath.GetDirectoryName(Filename));
        }
        catch
        {
        }
        string symbolPath = LTReader.GetAttribute("SymbolPath");
        string geoPath = LTReader.GetAttribute("GeoPath");
        // Maps the folder the file was saved from onto its present folder, and below the stored
        // symbol and geo folders onto the current global ones, so relative references still
        // resolve after moving.
        m_RelativePath = new RelativePath(this, newDocumentPath, oldDocumentPath);
        if (!string.IsNullOrEmpty(symbolPath))
        {
            m_RelativePath.AddPath(GlobalSettings.Current.SymbolPath, symbolPath);
        }
        if (!string.IsNullOrEmpty(geoPath))
        {
            m_RelativePath.AddPath(GlobalSettings.Current.MelraniaGeoPath, geoPath);
        }
        IsInStandardAnordnung = LTReader.GetAttribute("IsInStandardAnordnung", IsInStandardAnordnung);
        // Missing attributes fall back to the global standard arrangement.
        m_StandardAnordnung = (EMStandardAnordnung)LTReader.GetAttribute("StandardAnordnung", (Enum)GlobalSettings.Current.StandardAnordnung);
        m_SavedActivePageName = LTReader.GetAttribute("ActivePage", null);
        // The file stores the negation, DoNotWriteDocumentProperties, so a missing attribute means
        // the properties are written.
        m_WriteDocumentProperties = !LTReader.GetAttribute("DoNotWriteDocumentProperties", false);
        IsDemoWorkbook = LTReader.GetAttribute("IsDemoWorkbook", false);
        ReadDocProps(LTReader);
    }

    /// <summary>
    /// Attributes are read first and then overridden by the separate document properties block when
    /// one exists. Text fields are taken from the block only when non-null, while created date,
    /// last modified date and revision are taken from it unconditionally.
    /// </summary>
    private void ReadDocProps(LTXmlReaderHelper LTReader)
    {
        m_CreatedBy = LTReader.GetAttribute("CreatedBy", null);
        m_CreateDate = LTReader.GetAttribute("CreateDate", DateTime.MinValue);
        m_CreateAppVersion = LTReader.GetAttribute("CreateAppVersion", m_CreateAppVersion);
        m_LastSavedBy = LTReader.GetAttribute("LastSavedBy", null);
        m_LastSavedDate = LTReader.GetAttribute("LastSavedDate", DateTime.MinValue);
        m_DocSubject = LTReader.GetAttribute("DocSubject", m_DocSubject);
        m_DocComments = LTReader.GetAttribute("DocComments", m_DocComments);
        m_DocTitle = LTReader.GetAttribute("DocTitle", m_DocTitle);
        m_DocKeywords = LTReader.GetAttribute("DocKeywords", m_DocKeywords);
        m_DocCategory = LTReader.GetAttribute("DocCategory", m_DocCategory);
        m_DocStatus = LTReader.GetAttribute("DocStatus", m_DocStatus);
        m_DocRevision = LTReader.GetAttribute("DocRevision", m_DocRevision);
        m_DocExportPath = LTReader.GetAttribute("DocExportPath", m_DocExportPath);
        DocProperties docProperties = LTReader.ReadDocProperties();
        if (docProperties != null)
        {
            if (docProperties.DocCategory != null)
            {
                m_DocCategory = docProperties.DocCategory;
            }
            m_CreateDate = docProperties.DocCreated;
            if (docProperties.DocCreator != null)
            {
                m_CreatedBy = docProperties.DocCreator;
            }
            if (docProperties.DocDescription != null)
            {
                m_DocComments = docProperties.DocDescription;
            }
            if (docProperties.DocKeywords != null)
            {
                m_DocKeywords = docProperties.DocKeywords;
            }
            if (docProperties.DocSubject != null)
            {
                m_DocSubject = docProperties.DocSubject;
            }
            if (docProperties.DocTitle != null)
            {
                m_DocTitle = docProperties.DocTitle;
            }
            m_LastSavedDate = docProperties.DocLastModified;
            if (docProperties.DocLastModifiedBy != null)
            {
                m_LastSavedBy = docProperties.DocLastModifiedBy;
            }
            if (docProperties.DocStatus != null)
            {
                m_DocStatus = docProperties.DocStatus;
            }
            if (docProperties.DocVersion != null)
            {
                m_DocVersion = docProperties.DocVersion;
            }
            m_DocRevision = docProperties.DocRevision;
        }
    }

    /// <summary>
    /// Always writes this code's versions, not those read from the file, so saving upgrades the
    /// file format. It also updates the last project path, the last saver and date, and fills in
    /// creator and create date on the first save of a document that has none.
    /// </summary>
    private void WritePersistentProperties(LTXmlWriterHelper LTWriter)
    {
        LTWriter.WriteAttributeString("Title", m_Title);
        LTWriter.WriteAttributeString("Name", m_name);
        LTWriter.WriteAttributeString("DocVersion", EMDocumentVersion.ToString());
        LTWriter.WriteAttributeString("LastCompatibleDocVersion", EMLastCompatibleDocumentVersion.ToString());
        LTWriter.WriteAttributeString("ProductVersion", Application.ProductVersion);
        LTWriter.WriteAttributeString("Language", System.Threading.Thread.CurrentThread.CurrentCulture.ToString());
        LTWriter.WriteAttributeString("Filename", Filename);
        LTWriter.WriteAttributeString("SymbolPath", GlobalSettings.Current.SymbolPath);
        LTWriter.WriteAttributeString("GeoPath", GlobalSettings.Current.MelraniaGeoPath);
        if (Form != null && Form.ActivePage != null)
        {
            LTWriter.WriteAttributeString("ActivePage", Form.ActivePage.Name);
        }
        LTWriter.WriteAttributeString("IsInStandardAnordnung", IsInStandardAnordnung);
        LTWriter.WriteAttributeString("StandardAnordnung", m_StandardAnordnung);
        FastSettings.LastProjectPath = Filename;
        m_LastSavedBy = Secur32.GetUserDisplayNameSafe();
        m_LastSavedDate = DateTime.Now;
        if (string.IsNullOrEmpty(CreatedBy))
        {
            m_CreatedBy = LastSavedBy;
            m_CreateDate = LastSavedDate;
        }
        try
        {
            LTWriter.WriteAttributeString("AppFileVersion", EMApplication.AppVersion.ToString());
        }
        catch (Exception error)
        {
            TraceHelper.TraceError(error);
        }
        // Stored negated, matching ReadPersistentProperties.
        LTWriter.WriteAttributeString("DoNotWriteDocumentProperties", !m_WriteDocumentProperties);
        // Writes the current license's demo state.
        LTWriter.WriteAttributeString("IsDemoWorkbook", EMApplication.Current.GetLicenseInfo(this).IsDemoVersion);
        WriteDocProps(LTWriter);
    }

    /// <summary>
    /// Personal fields (creator, last saver, machine name) are written only when
    /// WriteDocumentProperties is true; the rest is always written, both as attributes and as the
    /// document properties block. Example: revision 4 becomes 5 when the document was modified
    /// before BeginInitDocument and stays 4 otherwise.
    /// </summary>
    private void WriteDocProps(LTXmlWriterHelper LTWriter)
    {
        if (WriteDocumentProperties)
        {
            LTWriter.WriteAttributeString("CreatedBy", CreatedBy);
        }
        LTWriter.WriteAttributeString("CreateDate", CreateDate);
        LTWriter.WriteAttributeString("CreateAppVersion", CreateAppVersion);
        if (WriteDocumentProperties)
        {
            LTWriter.WriteAttributeString("LastSavedBy", LastSavedBy);
        }
        LTWriter.WriteAttributeString("LastSavedDate", LastSavedDate);
        if (WriteDocumentProperties)
        {
            LTWriter.WriteAttributeString("LastMachineName", Environment.MachineName);
        }
        LTWriter.WriteAttributeString("LastOSVersion", Environment.OSVersion.ToString());
        LTWriter.WriteAttributeString("LastFrameworkVersion", Environment.Version.ToString());
        LTWriter.WriteAttributeString("LastWorkingSet", Environment.WorkingSet.ToString());
        LTWriter.WriteAttributeString("DocTitle", m_DocTitle);
        LTWriter.WriteAttributeString("DocSubject", m_DocSubject);
        LTWriter.WriteAttributeString("DocComments", m_DocComments);
        LTWriter.WriteAttributeString("DocKeywords", m_DocKeywords);
        LTWriter.WriteAttributeString("DocCategory", m_DocCategory);
        LTWriter.WriteAttributeString("DocStatus", m_DocStatus);
        if (m_bTmpModified)
        {
            m_DocRevision++;
        }
        LTWriter.WriteAttributeString("DocRevision", m_DocRevision);
        LTWriter.WriteAttributeString("DocExportPath", m_DocExportPath);
        DocProperties docProperties = new DocProperties();
        docProperties.AppName = EMApplication.ProductNameAndVersion;
        docProperties.AppVersion = EMApplication.AppVersion;
        docProperties.DocCreated = CreateDate;
        docProperties.DocLastModified = m_LastSavedDate;
        if (WriteDocumentProperties)
        {
            docProperties.DocCreator = CreatedBy;
            docProperties.DocLastModifiedBy = m_LastSavedBy;
        }
        docProperties.DocCategory = m_DocCategory;
        docProperties.DocDescription = m_DocComments;
        docProperties.DocKeywords = m_DocKeywords;
        docProperties.DocSubject = m_DocSubject;
        docProperties.DocTitle = m_DocTitle;
        docProperties.DocStatus = m_DocStatus;
        docProperties.DocRevision = m_DocRevision;
        docProperties.DocVersion = EMDocumentVersion;
        LTWriter.WriteDocProperties(docProperties);
    }

    /// <summary>
    /// Loads the default project as a template unless debug features are on and Shift is held. If
    /// loading fails or yields nothing, an empty document is built instead, and failing that an
    /// exception is thrown. The result gets empty project defaults, is assigned to the form and is
    /// returned unmodified with an empty undo history.
    /// </summary>
    internal static EMDocument New(CreateEMDocumentArgs args, IEMForm frm)
    {
        EMDocument eMDocument = null;
        FastSettings.LastProjectPath = null;
        if (!InternalShouldLoadDefaultDoc())
        {
            eMDocument = InternalCreateEmptyDoc(args, frm);
        }
        else
        {
            try
            {
                eMDocument = InternalCreateDefaultDoc(args, frm);
            }
            catch (Exception error)
            {
                TraceHelper.TraceError(error);
            }
            if (eMDocument == null)
            {
                eMDocument = InternalCreateEmptyDoc(args, frm);
            }
        }
        if (eMDocument == null)
        {
            throw new Exception(string.Format(Properties.Resources.ErrOpenProject, "internal"));
        }
        InternalInitProjectDefaults(eMDocument);
        frm.Document = eMDocument;
        return eMDocument;
    }

    public static event EventHandler<CreatingEmptyDocumentEventArgs> CreatingEmptyDocument;

    /// <summary>
    /// Builds a blank workbook: one map view plus the layer selection, content explorer, analysis
    /// explorer and object toolbox views. Then handlers of CreatingEmptyDocument run, the document
    /// is registered and the map view activated, and it is patched like a default document with
    /// full initialisation.
    /// </summary>
    private static EMDocument InternalCreateEmptyDoc(CreateEMDocumentArgs cArgs, IEMForm frm)
    {
        Trace.TraceInformation("CreateEmptyDoc");
        EMDocument eMDocument = new EMDocument(frm, cArgs);
        BriveVik.Easymap.Controls.MapView mapView = DocumentHelper.CreateMapView(eMDocument);
        DocumentHelper.CreateView(eMDocument, new BriveVik.Easymap.Controls.LayerAuswahl(), new BriveVik.Easymap.App.ControlUI.LayerAuswahlControlUI(), Document_Resources.Kartengrundlagen);
        DocumentHelper.CreateView(eMDocument, new BriveVik.Easymap.Controls.InhaltExplorer(), new BriveVik.Easymap.App.ControlUI.InhaltExplorerControlUI(), Document_Resources.Inhalt);
        DocumentHelper.CreateView(eMDocument, new BriveVik.Easymap.Controls.AnalysenExplorer(), new BriveVik.Easymap.App.ControlUI.AnalysenExplorerControlUI(), Document_Resources.Analysen);
        DocumentHelper.CreateView(eMDocument, new BriveVik.Easymap.Controls.MapObjectToolbox(), new ToolBoxControlUI(), Document_Resources.Objekte);
        if (EMDocument.CreatingEmptyDocument != null)
        {
            CreatingEmptyDocumentEventArgs e = new CreatingEmptyDocumentEventArgs(eMDocument, frm);
            // Raised with a null sender; the document and form are in the arguments.
            EMDocument.CreatingEmptyDocument(null, e);
        }
        EMApplication.Current.AddDocument(eMDocument);
        eMDocument.Form.ActivateComponent(mapView);
        eMDocument.InternalPatchSerializedDefaultDoc(fullInitialize: true);
        eMDocument.FinalInit();
        return eMDocument;
    }

    /// <summary>
    /// Loads the configured default project through Load with a moniker that has no name. Returns
    /// null when no default project is set or the upgrade wizard is cancelled, and New then builds
    /// an empty document.
    /// </summary>
    private static EMDocument InternalCreateDefaultDoc(CreateEMDocumentArgs args, IEMForm frm)
    {
        string defaultProject = GlobalSettings.Current.DefaultProject;
        bool isUserProjectTemplate = GlobalSettings.Current.IsUserProjectTemplate;
        // No default project: New falls back to the empty document.
        if (string.IsNullOrEmpty(defaultProject))
            return null;
        args.FileMoniker = CreateFileMoniker(null, defaultProject);
        if (args.Show)
        {
            args.FileMoniker.ParentWnd = frm;
        }
        EMDocument eMDocument = Load(args, frm);
        // A user's own project template keeps its pages and layout as saved; only a non-user
        // template gets the full reset of papers, views, rulers and docking.
        eMDocument?.InternalPatchSerializedDefaultDoc(!isUserProjectTemplate);
        return eMDocument;
    }

    /// <summary>
    /// Strips the file identity from a document built from a template so it behaves as a new,
    /// unsaved workbook: new name, creation data, relative paths pointing at the current folders,
    /// cleared document properties, no file name and the zip archive format. With fullInitialize,
    /// papers, views, rulers, layer selections and the docking layout are reset to the global
    /// defaults.
    /// </summary>
    protected void InternalPatchSerializedDefaultDoc(bool fullInitialize)
    {
        // Change events stay off here; InternalInitProjectDefaults, called by New, switches them
        // on again.
        m_ChangedEnabled = false;
        m_name = Guid.NewGuid().ToString();
        m_CreateDate = DateTime.Now;
        m_CreatedBy = null;
        m_LastSavedBy = null;
        m_LastSavedDate = DateTime.Now;
        m_RelativePath = new RelativePath(this, "", "");
        m_RelativePath.AddPath(GlobalSettings.Current.SymbolPath, GlobalSettings.Current.SymbolPath);
        m_RelativePath.AddPath(GlobalSettings.Current.MelraniaGeoPath, GlobalSettings.Current.MelraniaGeoPath);
        m_CreateAppVersion = EMApplication.AppVersion.ToString();
        m_DocSubject = null;
        m_DocComments = null;
        m_DocTitle = null;
        m_DocKeywords = null;
        m_DocCategory = null;
        m_DocStatus = null;
        m_DocRevision = 0;
        m_WriteDocumentProperties = true;
        m_DocVersion = EMDocumentVersion;
        m_LastCompatibleDocVersion = EMLastCompatibleDocumentVersion;
        m_DocExportPath = null;
        // Going through the setter also resets ReadOnly, IsRestored and the held stream and gives
        // the default title.
        Filename = null;
        FastSettings.LastProjectPath = null;
        DocumentFileFormat = EMDocumentFileFormat.ZipArchive;
        DocumentSettings.Clear();
        // Records in the document properties that the automatic zoom adjustment is already done
        // for this document.
        DocumentProperties["ZoomautomatikWurdeAngepasst", false] = true;
        if (fullInitialize)
        {
            List<ILTComponent> foundObjects = FindTypedObject(typeof(BriveVik.WindowlessComponents.Special.Predefined.Paper), false);
            foreach (BriveVik.WindowlessComponents.Special.Predefined.Paper item in foundObjects)
            {
                item.InitDefault(GlobalSettings.Current.DefaultPage);
                item.ScaleCalculationMode = DocumentSettings.ScaleCalculationMode;
            }
            foundObjects = FindTypedObject(typeof(WindowlessRoot), false);
            foreach (WindowlessRoot windowlessRoot in foundObjects)
            {
                windowlessRoot.ResetView();
            }
            foundObjects = FindTypedObject(typeof(BriveVik.Easymap.Controls.MapView), false);
            foreach (BriveVik.Easymap.Controls.MapView mapView in foundObjects)
            {
                mapView.Lineal.Enabled = GlobalSettings.Current.ShowLineal;
            }
            foundObjects = FindTypedObject(typeof(BriveVik.Easymap.Controls.LayerAuswahl), false);
            foreach (BriveVik.Easymap.Controls.LayerAuswahl layerAuswahl in foundObjects)
            {
                layerAuswahl.InitDefaults();
            }
            if (Form is IEMMainForm)
            {
                DockingHelper.ArrangeStandard((IEMMainForm)Form, this);
            }
        }
    }

    /// <summary>
    /// Final reset for every new document: the undo history is cleared, there is no file name, the
    /// document is neither modified nor read-only, no stream is held, and change events are
    /// switched on.
    /// </summary>
    private static void InternalInitProjectDefaults(EMDocument doc)
    {
        doc.UndoManager.Clear();
        doc.Filename = null;
        doc.Modified = false;
        doc.ReadOnly = false;
        doc.SetCurrentStream(null);
        doc.m_ChangedEnabled = true;
    }

    /// <summary>
    /// True unless debug features are on and exactly Shift is pressed.
    /// </summary>
    public static bool InternalShouldLoadDefaultDoc()
    {
        if (!GlobalConfig.DebugFeatures)
        {
            return true;
        }
        return Control.ModifierKeys != Keys.Shift;
    }

    public bool IsClosed
    {
        get
        {
            return m_IsClosed;
        }
    }

    /// <summary>
    /// Raised by Close after any save; a handler can veto by setting Cancel.
    /// </summary>
    public event CancelEventHandler Closing;

    /// <summary>
    /// Without handlers closing is allowed; with handlers, any one setting Cancel stops it.
    /// </summary>
    private bool FireClosing()
    {
        if (this.Closing == null)
        {
            return true;
        }
        CancelEventArgs e = new CancelEventArgs();
        this.Closing(this, e);
        return !e.Cancel;
    }

    public event EventHandler Closed;

    private void FireClosed()
    {
        if (this.Closed != null)
        {
            this.Closed(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Asks to save a modified document and stops if that is cancelled; otherwise the Closing
    /// handlers may veto. Then the document is marked closed, disposed, its autosave copy removed
    /// and Closed raised; Closed handlers are cleared even if one throws. Returns false when the
    /// save dialog or a handler stopped the close.
    /// </summary>
    internal bool Close()
    {
        FinishEditingMode();
        EMApplication.Current.AutosaveManager.DelayAutosave();
        if (Modified)
        {
            if (!Save(true, false))
            {
                return false;
            }
            BriveVik.Easymap.App.MainForm.AddFilenameToMruList(this, Filename);
        }
        if (!FireClosing())
        {
            return false;
        }
        // Marking closed before Dispose keeps Modified false from here on.
        m_IsClosed = true;
        try
        {
            Dispose();
            // Runs after Dispose; Modified still reports false because the document is disposed
            // and closed.
            BeginInitDocument();
            EMApplication.Current.AutosaveManager.RemoveAutosaveCopy(this, Filename);
            FireClosed();
        }
        finally
        {
            this.Closed = null;
        }
        return true;
    }

    /// <summary>
    /// Updates the status bar and remembers the text as the current action; does nothing without a
    /// main form and swallows every error.
    /// </summary>
    public void SetStatus(string s)
    {
        try
        {
            if (MainForm != null)
            {
                m_currentAction = s;
                MainForm.StatusBar.SetText(s);
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Changes the progress only while the status bar's progress bar is enabled, which Load
    /// switches on for reading.
    /// </summary>
    public void SetSerializationProgress(int percentReady)
    {
        try
        {
            if (MainForm != null && MainForm.StatusBar.ProgressBarEnabled)
            {
                MainForm.StatusBar.SetProgress(percentReady);
            }
        }
        catch
        {
        }
    }

    private static void EnableProgressBar(IEMMainForm m_MainForm, bool bEnable)
    {
        if (m_MainForm != null)
        {
            m_MainForm.StatusBar.ProgressBarEnabled = bEnable;
        }
    }

    /// <summary>
    /// When a stream is held it is closed and the method returns without looking at the reader, so
    /// a reader takes effect only when no stream is held. Otherwise the reader's type decides the
    /// file format, and the reader's stream is kept open after the reader is disposed; this holds
    /// the file open until the next call with null.
    /// </summary>
    protected void SetCurrentStream(EMDocumentStreamReader rdr)
    {
        try
        {
            if (m_CurrentStream != null)
            {
                m_CurrentStream.Close();
                m_CurrentStream = null;
                return;
            }
            if (rdr is GZipDocumentStreamReader)
            {
                DocumentFileFormat = EMDocumentFileFormat.GZipStream;
            }
            else if (rdr is RawXMLDocumentStreamReader)
            {
                DocumentFileFormat = EMDocumentFileFormat.RawXML;
            }
            else if (rdr is ZipArchiveDocumentStreamReader && !((ArchiveDocumentStreamReader)rdr).EmbedFiles)
            {
                DocumentFileFormat = EMDocumentFileFormat.ZipArchive;
            }
            else if (rdr is ZipArchiveDocumentStreamReader && ((ArchiveDocumentStreamReader)rdr).EmbedFiles)
            {
                DocumentFileFormat = EMDocumentFileFormat.ZipArchiveEmbeded;
            }
            if (rdr != null)
            {
                IsRemote = rdr.IsRemote;
                rdr.CloseFileStream = false;
                m_CurrentStream = rdr.FileStream;
            }
        }
        catch (Exception error)
        {
            TraceHelper.TraceError(error);
        }
    }

    /// <summary>
    /// Picks the writer for the format; the embedded zip variant is a zip writer with EmbedFiles
    /// switched on. Any other format value throws.
    /// </summary>
    internal static DocumentStreamWriter CreateWriter(string Filename, EMDocumentFileFormat format)
    {
        switch (format)
        {
            case EMDocumentFileFormat.RawXML:
                return RawXMLDocumentStreamWriter.Create(Filename);
            case EMDocumentFileFormat.GZipStream:
                return GZipDocumentStreamWriter.Create(Filename);
            case EMDocumentFileFormat.ZipArchive:
                return EMZipArchiveDocumentStreamWriter.Create(Filename);
            case EMDocumentFileFormat.ZipArchiveEmbeded:
                {
                    EMZipArchiveDocumentStreamWriter eMZipArchiveDocumentStreamWriter = EMZipArchiveDocumentStreamWriter.Create(Filename);
                    eMZipArchiveDocumentStreamWriter.EmbedFiles = true;
                    return eMZipArchiveDocumentStreamWriter;
                }
            default:
                throw new InvalidOperationException(Document_Resources.FileTypeNotSupported);
        }
    }

    /// <summary>
    /// Sets the field directly instead of the Filename property, so ReadOnly, IsRestored, the held
    /// stream and the title are not touched while loading.
    /// </summary>
    protected void InitStreamReader(EMDocumentStreamReader rdr)
    {
        if (rdr is ArchiveDocumentStreamReader)
        {
            EmbedFiles = ((ArchiveDocumentStreamReader)rdr).EmbedFiles;
        }
        if (rdr != null)
        {
            m_Filename = rdr.Name;
        }
    }

    /// <summary>
    /// Releases the file before it is rewritten, keeps the current Modified value for
    /// EndInitDocument and WriteDocProps, and sets the raw flag for the duration.
    /// </summary>
    public void BeginInitDocument()
    {
        SetCurrentStream(null);
        m_bTmpModified = Modified;
        m_Modified = true;
    }

    public void ReleaseFileHandle()
    {
        SetCurrentStream(null);
    }

    /// <summary>
    /// Restores the modified flag saved by BeginInitDocument and reopens the file to hold its
    /// stream, but only for a writable, open document whose file exists. Errors are traced, so a
    /// save that already succeeded is not undone by this step.
    /// </summary>
    public void EndInitDocument()
    {
        try
        {
            m_Modified = m_bTmpModified;
            if (!ReadOnly && !IsClosed && !string.IsNullOrEmpty(Filename) && File.Exists(Filename))
            {
                using (EMDocumentStreamReader rdr = EMDocumentStreamReader.CreateReader(new FileMoniker(Filename, Filename)))
                {
                    SetCurrentStream(rdr);
                }
            }
        }
        catch (Exception error)
        {
            TraceHelper.TraceError(error);
        }
    }

    /// <summary>
    /// Errors from disposing are traced and reported but not thrown, so the caller can rethrow the
    /// original load error.
    /// </summary>
    private void DisposeAfterError()
    {
        try
        {
            Dispose();
        }
        catch (Exception error)
        {
            TraceHelper.TraceAndReportError(error);
        }
    }

    /// <summary>
    /// An empty filename or "." means no file; only in that case a name of "." also becomes null.
    /// </summary>
    public static EMDocumentFileMoniker CreateFileMoniker(string name, string filename)
    {
        if (string.IsNullOrEmpty(filename) || filename == ".")
        {
            filename = null;
            if (name == ".")
            {
                name = null;
            }
        }
        return EMDocumentFileMoniker.Create(name, filename);
    }

    /// <summary>
    /// Creates the document, reads it through the reader and registers it. BeginInitialDeferrer is
    /// queued before reading and EndInitialDeferrer afterwards at lowest priority, so the initial
    /// deferred pass runs between them. On any reading error the document is disposed and an
    /// exception is thrown; it never returns null.
    /// </summary>
    private static EMDocument Load(CreateEMDocumentArgs args, EMDocumentStreamReader rdr, IEMForm frm)
    {
        EMXmlTextReader eMXmlTextReader = new EMXmlTextReader(rdr);
        EMDocument eMDocument = new EMDocument(frm, args);
        _CurrentLoadingDocument = eMDocument;
        try
        {
            eMDocument.m_XmlStatusInfoList.Clear();
            eMXmlTextReader.ServiceProvider = eMDocument;
            eMDocument.InitStreamReader(rdr);
            // The document takes over the reader's file stream and sets its file format from the
            // reader type.
            eMDocument.SetCurrentStream(rdr);
            eMXmlTextReader.StatusHandler = eMDocument.SetStatus;
            eMXmlTextReader.SerializationProgressHandler = eMDocument.SetSerializationProgress;
            eMXmlTextReader.PerformanceMonitor = eMDocument.PerformanceMonitor;
            EnableProgressBar(frm as IEMMainForm, bEnable: true);
            Deferrer.EnqueueDeferredAction(eMDocument.BeginInitialDeferrer);
            // Form layout and window setup are suspended during reading and resumed in the finally
            // block or after reading.
            frm.SuspendLayout();
            if (frm is MainForm)
            {
                ((MainForm)frm).BeginInitWindow();
            }
            bool readFailed = true;
            try
            {
                try
                {
                    eMDocument.ReadXml(eMXmlTextReader);
                }
                catch (LicenseException ex)
                {
                    // License errors are rethrown as the same exception types with the original as
                    // inner exception; any other error is traced and wrapped in a plain Exception
                    // with the same message. The document is disposed in each case.
                    eMDocument.DisposeAfterError();
                    throw new LicenseException(ex.LicensedType, null, ex.Message, ex);
                }
                catch (InvalidLicXLicenseException ex2)
                {
                    eMDocument.DisposeAfterError();
                    throw new InvalidLicXLicenseException(ex2.Message, ex2);
                }
                catch (Exception ex3)
                {
                    TraceHelper.TraceError(ex3);
                    Exception ex4 = new Exception(ex3.Message, ex3);
                    eMDocument.DisposeAfterError();
                    throw ex4;
                }
                eMDocument.m_XmlStatusInfoList.AddRange(eMXmlTextReader.XmlStatusInfoList);
                eMDocument.m_currentAction = string.Empty;
                readFailed = false;
            }
            finally
            {
                // The progress bar is switched off only on failure; on success EndInitialDeferrer
                // switches it off later.
                if (readFailed)
                {
                    EnableProgressBar(frm as IEMMainForm, bEnable: false);
                }
                frm.ResumeLayout();
            }
            // Reading itself must not leave the document modified.
            eMDocument.Modified = false;
            frm.Document = eMDocument;
            EMApplication.Current.AddDocument(eMDocument);
            if (frm is MainForm)
            {
                ((MainForm)frm).EndInitWindow();
            }
            Deferrer.EnqueueDeferredAction(eMDocument.EndInitialDeferrer, Deferrer.Priority.Lowest);
            eMDocument._InsertedEndInitialDeferrer = true;
        }
        finally
        {
            _CurrentLoadingDocument = null;
            eMXmlTextReader?.Dispose();
        }
        return eMDocument;
    }

    /// <summary>
    /// Runs the upgrade wizard on the file first; when the wizard is cancelled the method returns
    /// null. Then the file is read through a stream reader created from the arguments, and the
    /// wizard's messages are prepended to the document's status list. Wizard errors are rethrown as
    /// the same type for invalid documents and missing files, and as a wrapped exception with the
    /// upgrade message otherwise.
    /// </summary>
    internal static EMDocument Load(CreateEMDocumentArgs args, IEMForm frm)
    {
        if (args == null)
        {
            throw new ArgumentNullException();
        }
        Trace.TraceWarning(string.Format(Document_Resources.LadeKartenmappe0, $"'{args.FileMoniker.Name}' {args.FileMoniker.Filename}"));
        // Collects the wizard's status messages until a document exists to take them.
        UpgradeWizardServiceProvider upgradeWizardServiceProvider = new UpgradeWizardServiceProvider();
        try
        {
            if (BriveVik.Easymap.App.UpgradeWizard.UpgradeWizard.Run(frm, upgradeWizardServiceProvider, args) == UpgradeResult.Cancel)
            {
                return null;
            }
        }
        catch (DocumentNotValidException ex)
        {
            throw new DocumentNotValidException(ex.Message, ex);
        }
        catch (FileNotFoundException ex)
        {
            throw new FileNotFoundException(ex.Message, ex);
        }
        catch (Exception ex)
        {
            Exception upgradeError = new Exception(string.Format(Properties.Resources.UpgradeErrorMsg, ex.Message), ex);
            TraceHelper.TraceError(upgradeError);
            throw upgradeError;
        }
        using (EMDocumentStreamReader eMDocumentStreamReader = args.CreateDocumentStreamReader())
        {
            EMDocument eMDocument = null;
            try
            {
                eMDocument = Load(args, eMDocumentStreamReader, frm);
            }
            finally
            {
                // When loading failed, the reader closes its file stream on disposal and the temp
                // files from the arguments are deleted here because no document took them over. On
                // success the document keeps the stream, which SetCurrentStream detached from the
                // reader.
                if (eMDocument == null)
                {
                    eMDocumentStreamReader.CloseFileStream = true;
                }
                args.FileMoniker.ReleaseResources();
                if (eMDocument == null)
                {
                    CleanupTempFiles(args.CleanupTempFiles);
                }
            }
            // InitStreamReader has already set the file name field, so the Filename setter here
            // sees the same name and only recomputes the title.
            eMDocument.InternalInitDocumentStateFromReader(args, eMDocumentStreamReader);
            eMDocument.PrependXmlStatusInfos(upgradeWizardServiceProvider.XmlStatusInfoList);
            return eMDocument;
        }
    }

    /// <summary>
    /// Status and error messages of the last load or save; HandleErrors reports and shows them and
    /// then clears the list.
    /// </summary>
    public List<XmlStatusInfo> XmlStatusInfoList
    {
        get
        {
            return m_XmlStatusInfoList;
        }
    }

    public void AddXmlStatusInfo(XmlStatusInfoType type, string title, string message, Exception exeption)
    {
        XmlStatusInfo item = new XmlStatusInfo(type, title, message, exeption);
        m_XmlStatusInfoList.Add(item);
    }

    /// <summary>
    /// Each entry is inserted at index 0, so the given entries end up before the existing ones in
    /// reverse order: given a, b before existing x gives b, a, x.
    /// </summary>
    private void PrependXmlStatusInfos(List<XmlStatusInfo> statusInfoList)
    {
        foreach (XmlStatusInfo statusInfo in statusInfoList)
        {
            m_XmlStatusInfoList.Insert(0, statusInfo);
        }
    }

    void IXmlStatusLogger.Log(XmlStatusLoggerArgs info)
    {
        m_XmlStatusInfoList.Add(info.StatusInfo);
    }

    /// <summary>
    /// ReadOnly is only raised here, never lowered. The file handle is released when the document
    /// is read-only or the arguments ask for it, and the last project path is cleared.
    /// </summary>
    protected void InternalInitDocumentStateFromReader(CreateEMDocumentArgs args, EMDocumentStreamReader rdr)
    {
        if (rdr.ReadOnly)
        {
            ReadOnly = rdr.ReadOnly;
        }
        Filename = rdr.Name;
        IsRestored = rdr.IsRestored;
        if (ReadOnly || args.CloseFileHandle)
        {
            SetCurrentStream(null);
        }
        FastSettings.LastProjectPath = null;
    }

    /// <summary>
    /// Embedding is sticky: a writer that embeds switches the document to embedding, and an
    /// embedding document makes every later archive writer embed.
    /// </summary>
    protected void InitStreamWriter(DocumentStreamWriter wr)
    {
        if (wr is ArchiveDocumentStreamWriter)
        {
            if (((ArchiveDocumentStreamWriter)wr).EmbedFiles)
            {
                EmbedFiles = true;
            }
            if (EmbedFiles)
            {
                ((ArchiveDocumentStreamWriter)wr).EmbedFiles = true;
            }
        }
    }

    /// <summary>
    /// Raised by Save(DocumentStreamWriter) before anything is written.
    /// </summary>
    public event EventHandler BeforeSave;

    private void RaiseBeforeSave()
    {
        if (this.BeforeSave != null)
        {
            this.BeforeSave(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Writes the whole document through the writer. The application's save flag is set only for
    /// the duration, even on failure. The status list is cleared at the start and refilled from the
    /// writer, then shown by HandleErrors; Modified becomes false only after the write succeeded.
    /// </summary>
    public virtual void Save(DocumentStreamWriter wr)
    {
        ReportsManager.VerifySave();
        RaiseBeforeSave();
        EMApplication.Current.SaveInProgress = true;
        try
        {
            m_XmlStatusInfoList.Clear();
            LTXmlTextWriter LTWriter = new EMXmlTextWriter(wr);
            InitStreamWriter(wr);
            LTWriter.EmbedFiles = EmbedFiles;
            LTWriter.ServiceProvider = this;
            LTWriter.StatusHandler = SetStatus;
            LTWriter.WriteStartDocument();
            WriteXml(LTWriter);
            LTWriter.WriteEndDocument();
            m_XmlStatusInfoList.AddRange(LTWriter.XmlStatusInfoList);
            SetStatus(Document_Resources.KartenmappeWurdeGespeichert);
            Modified = false;
            HandleErrors();
        }
        finally
        {
            EMApplication.Current.SaveInProgress = false;
        }
    }

    /// <summary>
    /// Saves under the current name, or asks for one when there is none.
    /// </summary>
    public bool Save()
    {
        return Save(SaveAs: false);
    }

    /// <summary>
    /// With ask, the user chooses: Cancel returns false; No returns true without saving and clears
    /// IsRestored, so a restored document can close without saving.
    /// </summary>
    public bool Save(bool ask, bool SaveAs)
    {
        if (ask)
        {
            DialogResult dialogResult = DocumentHelper.AskSave(this);
            if (dialogResult == DialogResult.Cancel)
            {
                return false;
            }
            if (dialogResult == DialogResult.No)
            {
                IsRestored = false;
                return true;
            }
        }
        return Save(SaveAs);
    }

    /// <summary>
    /// Saves to the current file, or asks for a name first. The new content is written into a
    /// random file in the target's folder and moved over the old file only after writing succeeded;
    /// the old file is backed up or deleted just before, and the result is then uploaded through
    /// the file manager. Returns false when the user cancels choosing a name, true otherwise;
    /// errors are thrown.
    /// </summary>
    public bool Save(bool SaveAs)
    {
        // In debug mode, saving a file that has an older format version asks for confirmation
        // first.
        if (GlobalConfig.DebugFeatures && GlobalConfig.UserInteractive && (m_DocVersion < EMDocumentVersion))
        {
            DialogResult dialogResult = MessageBox.Show(Form,
                    "DEBUG: Dokumentversion wird aktualisiert!\r\n\r\nWirklich speichern?",
                    Application.ProductName, MessageBoxButtons.YesNo,
                    MessageBoxIcon.Exclamation);
            if ((dialogResult == DialogResult.No) || (dialogResult == DialogResult.Cancel))
            {
                return false;
            }
        }
        string originalFilename = this.Filename;
        // Read-only and restored documents are never written over their source; they always go
        // through Save As.
        if (this.ReadOnly || this.IsRestored)
        {
            SaveAs = true;
        }
        // For a plain save, the file manager checks whether the file may be overwritten. If not,
        // interactive sessions with a visible form switch to Save As, while others throw.
        if (!SaveAs && !string.IsNullOrEmpty(this.Filename))
        {
            using (IProgressOperation operation = this.Progress.BeginOperation(Document_Resources.Uploading,
                    new CancellationTokenSource()))
            {
                FileProviderArgs args = new FileProviderArgs(this.Filename, Form.ToIWindow())
                {
                    Progress = operation,
                    CancellationToken = operation.CancellationToken
                };
                bool canSave =
                    FileManager.Instance.CanOverwriteAsync(
                        args).WaitModal().Result;
                if (!canSave)
                {
                    if (!Form.Visible || !GlobalConfig.UserInteractive)
                    {
                        throw new InvalidOperationException(Document_Resources.FileChanged);
                    }
                    SaveAs = true;
                }
            }
        }

        string oldFilename = Filename;

        if (!string.IsNullOrEmpty(oldFilename))
        {
            oldFilename = oldFilename.ToLowerInvariant();

            // A .tmp file name (checked in lower case) never becomes the save target: the title
            // plus the default extension is proposed instead and Save As is forced.
            if (Path.GetExtension(oldFilename) == ".tmp")
            {
                m_Filename = string.IsNullOrEmpty(Title) ? null : Title + Properties.Resources.DefaultExtension;
                SaveAs = true;
            }
        }

        // Without a name, or for Save As, the user picks a file; cancelling ends the save with
        // false.
        if ((string.IsNullOrEmpty(Filename) || SaveAs) &&
                !DocumentHelper.GetProjektFilename(this))
        {
            return false;
        }

        Trace.TraceWarning($"Speichere Kartenmappe {Filename}");

        // Releases the held file so it can be replaced; the matching EndInitDocument in the outer
        // finally reopens it.
        this.BeginInitDocument();
        try
        {
            // Gives the local file to write into; for remote files it is a local copy, uploaded at
            // the end.
            FileProviderInfo fileInfo =
                FileManager.Instance.StartUploadLocalCopy(new FileProviderArgs(Filename, Form.ToIWindow()));

            // An existing file that is not writable stops the save before anything is written.
            if (File.Exists(fileInfo.LocalFilename) && !EMDocumentStreamReader.IsFileWriteable(fileInfo.LocalFilename))
            {
                throw new UnauthorizedAccessException(Document_Resources.FileNotWriteable);
            }

            IFileFormatHandler fileFormatHandler =
                EMApplication.Current.SaveFileFormats.GetHandlerForFilename(
                        fileInfo.OriginalFilename);
            // A format handler registered for the target's extension may write the file itself;
            // when it sets ContinueSave to false, only the upload follows and the normal writer is
            // not used.
            if (fileFormatHandler != null)
            {
                FileFormatArgs fa =
                        new FileFormatArgs(this, fileInfo.OriginalFilename, fileInfo.LocalFilename);
                fileFormatHandler.HandleFormat(this, fa);
                if (!fa.ContinueSave)
                {
                    using (IProgressOperation operation = this.Progress.BeginOperation(Document_Resources.Uploading,
                            new CancellationTokenSource()))
                    {
                        FileProviderArgs args = new FileProviderArgs(fileInfo.OriginalFilename, Form.ToIWindow())
                        {
                            Progress = operation,
                            CancellationToken = operation.CancellationToken
                        };
                        FileManager.Instance.UploadLocalCopyAsync(args).WaitModal();
                        FileManager.Instance.EndUploadLocalCopy(args);
                    }

                    return true;
                }
            }

            // Stays false unless the whole save completes, so autosave can tell that the last save
            // failed.
            AutosaveOptions.LastDocumentSaveSuccessful = false;

            // Die neue Datei wird erst zum Schluss an die Stelle der Originaldatei verschoben.
            string _filename = Path.Combine(Path.GetDirectoryName(fileInfo.LocalFilename), Path.GetRandomFileName());
            // Created for the random temp name in the stored file format; an access error there is
            // rethrown with the message about the temp file.
            DocumentStreamWriter DocWriter;
            try
            {
                DocWriter = CreateWriter(_filename, this.DocumentFileFormat);

                if (fileFormatHandler != null)
                {
                    fileFormatHandler.InitializeDocumentStreamWriter(this, DocWriter);
                }
            }
            catch (UnauthorizedAccessException e)
            {
                throw new UnauthorizedAccessException(
                        Document_Resources.TempfileNotWriteable, e);
            }

            try
            {
                // The writer is closed even when writing fails, so the temp file can be deleted in
                // the finally block below.
                try
                {
                    Save(DocWriter);
                }
                finally
                {
                    DocWriter.Close();
                }

                if (fileFormatHandler != null)
                {
                    // The format handler may post-process the written temp file before it replaces
                    // the target.
                    fileFormatHandler.SaveComplete(this, _filename);
                }

                // The old file is made deletable first. With backups on, a local file is moved to
                // a backup and a local copy of a remote file is deleted; with backups off it is
                // deleted.
                if (File.Exists(fileInfo.LocalFilename))
                {
                    // make sure old file is not readonly, otherwise deny access will result
                    MakeFileDeleteable(fileInfo.LocalFilename);

                    // Ist die Datei nicht in Cloud, dann wird Backup erstellt
                    if ((EMApplication.Current.GlobalSettings.CreateBackups == GlobalSettingsClasses.CreateBackupsEnum.One) ||
                            (EMApplication.Current.GlobalSettings.CreateBackups == GlobalSettingsClasses.CreateBackupsEnum.All))
                    {
                        if (!fileInfo.IsLocalCopy)
                        {
                            InternalSaveCreateBakFile(fileInfo.LocalFilename);
                        }
                        else
                        {
                            File.Delete(fileInfo.LocalFilename);
                        }
                    }
                    else
                    {
                        File.Delete(fileInfo.LocalFilename);
                    }
                }

                // Jetzt wird die neue Datei verschoben
                File.Move(_filename, fileInfo.LocalFilename);

                // Jetzt wird die Änderung an Cloud hochgeladen
                using var operation = this.Progress.BeginOperation(Document_Resources.Uploading,
                        new CancellationTokenSource());
                // Uploads the replaced local file when it is a copy of a remote one; the upload
                // shows progress and can be cancelled through the operation.
                FileProviderArgs args = new FileProviderArgs(fileInfo.OriginalFilename, Form.ToIWindow())
                {
                    Progress = operation,
                    CancellationToken = operation.CancellationToken
                };
                FileManager.Instance.UploadLocalCopyAsync(args).WaitModal();
                FileManager.Instance.EndUploadLocalCopy(args);

                // Only after the upload is the save counted as successful and the autosave copy,
                // stored under the name before saving, removed.
                AutosaveOptions.LastDocumentSaveSuccessful = true;
                EMApplication.Current.AutosaveManager.RemoveAutosaveCopy(this, originalFilename);
                ReadOnly = false;
                IsRestored = false;
                IsRemote = fileInfo.IsLocalCopy;

                if (GlobalConfig.DebugFeatures)
                {
                    // Versionsnummer aktualisieren
                    m_DocVersion = EMDocumentVersion;
                }
                Modified = false;
                // Telemetry tells a first save, a Save As and a plain save apart.
                if (string.IsNullOrEmpty(oldFilename))
                {
                    Telemetry.LogAction("DocumentSaveNew");
                }
                else if (SaveAs)
                {
                    Telemetry.LogAction("DocumentSaveAs");
                }
                else
                {
                    Telemetry.LogAction("DocumentSave");
                }
            }
            catch (OutOfMemoryException ex)
            {
                // On running out of memory the undo history is dropped before the exception is
                // rethrown.
                UndoManager.Clear();
                throw new OutOfMemoryException(ex.Message, ex);
            }
            finally
            {
                // Jetzt sicher Temp-Datei aufräumen
                if (File.Exists(_filename))
                {
                    // Whatever happened, the random temp file does not stay behind; after a
                    // successful move it no longer exists.
                    File.Delete(_filename);
                }
            }
        }
        finally
        {
            // Reopens the file and restores the modified flag, but the next line sets the document
            // unmodified in every case, failures included.
            this.EndInitDocument();
            this.Modified = false;
        }
        return true;
    }

    /// <summary>
    /// Clears only the read-only attribute and keeps the others; any error is ignored.
    /// </summary>
    internal static void MakeFileDeleteable(string name)
    {
        try
        {
            FileAttributes attributes = File.GetAttributes(name);
            attributes &= ~FileAttributes.ReadOnly;
            File.SetAttributes(name, attributes);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Turns the current file into a backup before it is replaced. With One, the first save in a
    /// session replaces an older .bak with the current file, and later saves just delete the file,
    /// so "map.ext.bak" keeps the state from before the session's first save. With All, an existing
    /// "map.ext.bak" leads to "map.ext.1.bak", "map.ext.2.bak" and so on, up to the first unused
    /// name.
    /// </summary>
    private void InternalSaveCreateBakFile(string filename)
    {
        BriveVik.Easymap.GlobalSettingsClasses.CreateBackupsEnum createBackups = EMApplication.Current.GlobalSettings.CreateBackups;
        string backupFilename = string.Format("{0}.{1}", filename, "bak");
        if (File.Exists(backupFilename))
        {
            if (createBackups == BriveVik.Easymap.GlobalSettingsClasses.CreateBackupsEnum.One && !m_BackupCreated)
            {
                MakeFileDeleteable(backupFilename);
                File.Delete(backupFilename);
            }
            if (createBackups == BriveVik.Easymap.GlobalSettingsClasses.CreateBackupsEnum.All)
            {
                int backupNumber = 1;
                // backupNumber starts at 1 and counts up until an unused name is found, so existing
                // backups are never overwritten.
                while (File.Exists(backupFilename))
                {
                    backupFilename = string.Format("{0}.{1}.bak", filename, backupNumber);
                    backupNumber++;
                }
            }
        }
        if (createBackups == BriveVik.Easymap.GlobalSettingsClasses.CreateBackupsEnum.One)
        {
            if (!m_BackupCreated)
            {
                File.Move(filename, backupFilename);
            }
            else
            {
                MakeFileDeleteable(filename);
                File.Delete(filename);
            }
        }
        else
        {
            File.Move(filename, backupFilename);
        }
        m_BackupCreated = true;
    }

    /// <summary>
    /// Saves the current window layout into the default configuration and writes it into the
    /// document; errors are reported but not thrown, so the save goes on without a layout.
    /// </summary>
    protected virtual void SaveDockingConfig(LTXmlWriterHelper LTWriter)
    {
        try
        {
            DockingConfigManager.Save((IEMMainForm)(object)m_MainForm, DockingConfigManager.DefaultConfig);
            LTWriter.Write("DockingConfigManager", DockingConfigManager, new LTXmlWriterHelper.WriteOptions
            {
                OmitTypeAttribute = true
            });
        }
        catch (Exception error)
        {
            TraceHelper.TraceAndReportError(error);
        }
    }

    /// <summary>
    /// Writes the root element in a fixed order: attributes, settings, data, views (only when there
    /// are any), objects, control UIs, bindings, analyses, reports, aggregation structures, row
    /// states, properties, geocoding and window layout. ReadXml handles the manager elements by
    /// name, so this order also decides what is ready when the after-read steps run. The thumbnail
    /// is written after the root element closes.
    /// </summary>
    public void WriteXml(XmlWriter writer)
    {
        LTXmlWriterHelper LTWriter = new LTXmlWriterHelper(writer);
        LTWriter.WriteStartElement("EMDocument");
        WritePersistentProperties(LTWriter);
        LTXmlWriterHelper.WriteOptions LTWriteOptions = new LTXmlWriterHelper.WriteOptions
        {
            OmitTypeAttribute = true
        };
        LTWriter.Write("DocumentSettings", DocumentSettings, LTWriteOptions);
        SetStatus(Properties.Resources.StatusTextWriteData);
        LTWriter.Write("DataManager", m_DataManager, LTWriteOptions);
        if (ViewManager.Items.Count > 0)
        {
            LTWriter.Write("ViewManager", ViewManager, LTWriteOptions);
        }
        SetStatus(Properties.Resources.StatusTextWriteObjects);
        LTWriter.Write("NodeManager", m_NodeManager, LTWriteOptions);
        LTWriter.Write("ControlUIManager", m_ControlUIManager, LTWriteOptions);
        LTWriter.Write("DataBindingManager", m_DataBindingManager, LTWriteOptions);
        LTWriter.Write("AnalysisManager", m_AnalysisManager, LTWriteOptions);
        LTWriter.Write("ReportsManager", m_ReportsManager, LTWriteOptions);
        LTWriter.Write("AggregationStructureManager", m_AggregationStructureManager, LTWriteOptions);
        // Row state keys are refreshed from the reference layers before they are written;
        // InitRowStateManager does the reverse after reading.
        UpdateRowStateManager();
        LTWriter.Write("RowStateManager", m_RowStateManager, LTWriteOptions);
        LTWriter.Write("DocumentProperties", m_DocumentProperties, LTWriteOptions);
        LTWriter.Write("GeocodeManager", m_GeocodeManager, LTWriteOptions);
        // The wait cursor is turned off while the window layout is saved and turned back on
        // afterwards only if it was on before.
        bool hadWaitCursor = false;
        if (Form != null)
        {
            hadWaitCursor = Form.UseWaitCursor;
            WaitCursor.Set((Control)(Form as Form), false);
        }
        SaveDockingConfig(LTWriter);
        if (hadWaitCursor)
        {
            WaitCursor.Set((Control)(Form as Form), true);
        }
        LTWriter.WriteEndElement();
        WriteThumbnail(LTWriter);
    }

    private void UpdateRowStateManager()
    {
        m_RowStateManager.Register.UpdateReferenceLayers(this);
    }

    internal bool IsTemplate { get; set; }

    /// <summary>
    /// Writes "thumb.img" into archive files when there is an active page. Normal documents get a
    /// 256 thumbnail of the map container; templates get an export of the drawing surface, 200 high
    /// at 72 dpi with the background forced on, through a temporary PNG file. Every error is
    /// swallowed, so a failing thumbnail never fails the save.
    /// </summary>
    private void WriteThumbnail(LTXmlWriterHelper LTWriter)
    {
        try
        {
            if (LTWriter.IsArchive && ActivePage != null)
            {
                if (!IsTemplate)
                {
                    using Stream thumbnailStream = ((IArchiveWriter)LTWriter.Writer).GetStream("thumb.img", FolderType.Media());
                    if (thumbnailStream != null)
                    {
                        using (Image thumbnailImage = ActivePage.MapContainer.GetThumbnailImage(256))
                        {
                            if (thumbnailImage != null)
                            {
                                thumbnailImage.Save(thumbnailStream, ImageFormat.Png);
                            }
                            return;
                        }
                    }
                    return;
                }
                using Stream previewStream = ((IArchiveWriter)LTWriter.Writer).GetStream("thumb.img", FolderType.Media());
                if (previewStream == null)
                {
                    return;
                }
                string tempPngFilename = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".png");
                PNGImageFormat pNGImageFormat = new PNGImageFormat
                {
                    AntiAlias = true
                };
                bool exportBackground = ActivePage.MappingPane.Zeichenflaeche.ExportBackground;
                ActivePage.MappingPane.Zeichenflaeche.ExportBackground = true;
                try
                {
                    EMDocumentFunctionsHelper.Export(this, tempPngFilename, pNGImageFormat, ActivePage.MappingPane.Zeichenflaeche, 200, 72);
                }
                finally
                {
                    ActivePage.MappingPane.Zeichenflaeche.ExportBackground = exportBackground;
                }
                using (FileStream fileStream = File.OpenRead(tempPngFilename))
                {
                    fileStream.CopyTo(previewStream);
                }
                File.Delete(tempPngFilename);
                return;
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Returns null, as IXmlSerializable allows.
    /// </summary>
    public XmlSchema GetSchema()
    {
        return null;
    }

    /// <summary>
    /// True only while ReadXml runs, its finally block included.
    /// </summary>
    public bool IsInReadXml { get; private set; }

    /// <summary>
    /// Counterpart of WriteXml: reads the document attributes, then the managers into the
    /// instances this document already holds, in the order WriteXml writes them (data before
    /// views, objects, bindings and analyses). Afterwards the data, couplings and bindings are
    /// initialized, the upgrade fixes for older files run and the window layout is applied.
    /// Change events and undo stay off while reading; the undo history of the load is dropped.
    /// </summary>
    public void ReadXml(XmlReader reader)
    {
        IsInReadXml = true;
        // Change events stay off until EndInitUndoManager switches them on again.
        m_ChangedEnabled = false;
        Initializing = true;
        PerformanceMonitor.BeginAction(PerformanceSections.LoadDoc);
        // Everything read goes into one "$Load" undo container, which EndInitUndoManager closes
        // and clears, so loading leaves no undo steps and no telemetry operation.
        BeginInitUndoManager();
        try
        {
            LTXmlReaderHelper LTReader = new LTXmlReaderHelper(reader);
            ReadPersistentProperties(LTReader);
            // Window layout written by older versions straight into the document; newer files
            // keep it in the DockingConfigManager.
            XmlTextReader dockingConfigReader = null;
            // Each manager element is read into the manager instance this document already holds;
            // unknown elements are left to the reader helper.
            LTReader.AddCustomHandler("DocumentSettings", ((IXmlSerializable)m_DocumentSettings).ReadXml);
            LTReader.AddCustomHandler("DataManager", ((IXmlSerializable)m_DataManager).ReadXml);
            LTReader.AddCustomHandler("ViewManager", ((IXmlSerializable)ViewManager).ReadXml);
            LTReader.AddCustomHandler("NodeManager", ((IXmlSerializable)m_NodeManager).ReadXml);
            LTReader.AddCustomHandler("ControlUIManager", ((IXmlSerializable)m_ControlUIManager).ReadXml);
            LTReader.AddCustomHandler("DataBindingManager", ((IXmlSerializable)m_DataBindingManager).ReadXml);
            LTReader.AddCustomHandler("AnalysisManager", ((IXmlSerializable)m_AnalysisManager).ReadXml);
            LTReader.AddCustomHandler("ReportsManager", ((IXmlSerializable)m_ReportsManager).ReadXml);
            LTReader.AddCustomHandler("AggregationStructureManager", ((IXmlSerializable)m_AggregationStructureManager).ReadXml);
            LTReader.AddCustomHandler("RowStateManager", ((IXmlSerializable)m_RowStateManager).ReadXml);
            LTReader.AddCustomHandler("DocumentProperties", ((IXmlSerializable)m_DocumentProperties).ReadXml);
            LTReader.AddCustomHandler("GeocodeManager", ((IXmlSerializable)m_GeocodeManager).ReadXml);
            LTReader.AddCustomHandler("DockingConfigManager", ((IXmlSerializable)m_DockingConfigManager).ReadXml);
            // Files with the older window layout element keep it aside here; it is applied only in
            // InitDockingConfigAfterRead, after all objects exist.
            LTReader.AddCustomHandler("DockingConfig", delegate (XmlReader r)
            {
                dockingConfigReader = ReadDockingConfig(r);
            });
            PerformanceMonitor.BeginAction(PerformanceSections.Read);
            try
            {
                LTReader.ReadElements();
            }
            finally
            {
                PerformanceMonitor.EndAction(PerformanceSections.Read);
            }
            // Data first, then row state keys, bindings and control UIs, because each step uses
            // what the previous one set up.
            InitDataManagerAfterRead();
            InitViewManagerAfterRead();
            InitRowStateManager();
            InitDataBindingsAfterRead();
            InitControlUIsAfterRead();
            // Upgrade fixes run on the complete, bound document, before the window layout is
            // applied.
            RunUpgradeWizard(reader);
            InitDockingConfigAfterRead(dockingConfigReader, LTReader);
        }
        finally
        {
            // Cleanup, closing the load container and resetting the flags also happen when reading
            // throws.
            CleanupReader(reader);
            EndInitUndoManager();
            Initializing = false;
            IsInReadXml = false;
            PerformanceMonitor.EndAction(PerformanceSections.LoadDoc);
        }
        // Runs after the load container was closed and cleared; EndInitialDeferrer, queued by
        // Load, clears the undo history and Modified once more later.
        RunAndDeleteInitialActions();
        FinalInit();
    }

    /// <summary>
    /// Reads the old "DockingConfig" element (the docking manager's XML, stored the way
    /// DockingConfigEntry stores it) into a reader for InitDockingConfigAfterRead; null when it
    /// holds nothing.
    /// </summary>
    private static XmlTextReader ReadDockingConfig(XmlReader reader)
    {
        ByteArraySerializer byteArraySerializer = new ByteArraySerializer();
        byteArraySerializer.ReadXml(reader);
        if (byteArraySerializer.Stream == null)
        {
            return null;
        }
        // The content is copied into a memory stream set to position 0, which the returned reader
        // reads from.
        MemoryStream memoryStream = new MemoryStream();
        byteArraySerializer.Stream.CopyTo(memoryStream);
        memoryStream.Position = 0;
        return new XmlTextReader(memoryStream);
    }

    /// <summary>
    /// Runs from the deferred queue before the other deferred actions of the load; it does nothing
    /// when reading failed, because then EndInitialDeferrer was never queued.
    /// </summary>
    private void BeginInitialDeferrer()
    {
        if (_InsertedEndInitialDeferrer)
        {
            _ExecutedBeginInitialDeferrer = true;
            SetSerializationProgress(100);
            SetStatus(Properties.Resources.StatusTextRunDeferrerAfterRead);
            PerformanceMonitor?.BeginAction(_PeformanceAction);
        }
    }

    /// <summary>
    /// Runs as the last deferred action after a load. It asserts that no deferred action marked the
    /// document modified, clears undo and Modified, switches off the progress bar and marks
    /// initialisation finished, which from then on allows the progress dialog. Disposed documents
    /// are skipped.
    /// </summary>
    private void EndInitialDeferrer()
    {
        TraceHelper.Assert(!Modified, "Eine Deferrer-Aktion hat das Dokument auf 'modified' gesetzt.", false);
        if (!IsDisposed)
        {
            UndoManager?.Clear();
            Modified = false;
            if (_ExecutedBeginInitialDeferrer)
            {
                PerformanceMonitor?.EndAction(_PeformanceAction);
            }
            EnableProgressBar(MainForm, bEnable: false);
            SetStatus(Properties.Resources.StatusTextLoadFinished);
            SetDocumentInitializationFinished();
        }
    }

    public ActionCollection InitialActions
    {
        get
        {
            return _initialActions;
        }
    }

    /// <summary>
    /// Every initial action error is recorded as a critical status message and the handler sets
    /// Cancel; the collection is set to null in every case, so the actions run at most once.
    /// </summary>
    private void RunAndDeleteInitialActions()
    {
        try
        {
            if (_initialActions != null)
            {
                _initialActions.ExecuteActions(delegate (ErrorHandlerArgs e)
                {
                    AddXmlStatusInfo(XmlStatusInfoType.Critical, e.Exception.Message, "", e.Exception);
                    e.Cancel = true;
                });
            }
        }
        finally
        {
            _initialActions = null;
        }
    }

    public bool IsDocumentInitializationFinished
    {
        get
        {
            return _IsDocumentInitializationFinished;
        }
    }

    private void SetDocumentInitializationFinished()
    {
        _IsDocumentInitializationFinished = true;
    }

    /// <summary>
    /// Opens the "$Load" container; skipped when there is no undo manager.
    /// </summary>
    protected virtual void BeginInitUndoManager()
    {
        if (UndoManager != null)
        {
            UndoManager.BeginContainer("$Load");
        }
    }

    /// <summary>
    /// Closes the load container if it is still open, clears the whole history and switches change
    /// events back on.
    /// </summary>
    protected virtual void EndInitUndoManager()
    {
        if (UndoManager.CurrentUndoContainer != null)
        {
            UndoManager.EndContainer();
        }
        UndoManager.Clear();
        m_ChangedEnabled = true;
    }

    private void RunUpgradeWizard(XmlReader reader)
    {
        PerformanceMonitor.BeginAction(PerformanceSections.RunUpgradeFixes);
        try
        {
            BriveVik.Easymap.App.UpgradeWizard.UpgradeWizard.RunUpgradeFixes(Form, this, reader);
        }
        finally
        {
            PerformanceMonitor.EndAction(PerformanceSections.RunUpgradeFixes);
        }
    }

    /// <summary>
    /// Calls the reader's own cleanup for that reader type.
    /// </summary>
    private void CleanupReader(XmlReader reader)
    {
        if (reader is EvtaRix)
        {
            ((EvtaRix)reader).Cleanup();
        }
    }

    /// <summary>
    /// Attaches every control UI to this document and binds it. A failing control UI is marked
    /// deleted so the rest of the load goes on; the error is reported, and in debug mode it is also
    /// added to the status list. Debug error display is suspended for the whole loop and printer
    /// settings are applied afterwards.
    /// </summary>
    private void InitControlUIsAfterRead()
    {
        SetStatus(Document_Resources.AnwendenDerBindungen);
        PerformanceMonitor.BeginAction(Document_Resources.AnwendenDerBindungen);
        if (Form != null)
        {
            Form.Refresh();
        }
        try
        {
            TraceHelper.SuspendDisplayDebugErrors();
            foreach (IControlUI controlUI in m_ControlUIManager.ControlUIs)
            {
                controlUI.Document = this;
                try
                {
                    controlUI.Bind();
                }
                catch (Exception ex)
                {
                    TraceHelper.TraceAndReportError(ex);
                    if (GlobalConfig.DebugFeatures)
                    {
                        m_XmlStatusInfoList.Add(new XmlStatusInfo(XmlStatusInfoType.Critical, Properties.Resources.StatusTextDataBind, "DEBUG: " + ex.Message, ex));
                    }
                    controlUI.Deleted = true;
                }
            }
            ApplyCurrentPrinterSettings();
        }
        finally
        {
            PerformanceMonitor.EndAction(Document_Resources.AnwendenDerBindungen);
            TraceHelper.ResumeDisplayDebugErrors();
        }
    }

    private void ApplyCurrentPrinterSettings()
    {
        SetStatus(Document_Resources.SetzenDerDruckerSeiteneinstellungen);
        EMPrintProcess.ApplySavedPrinterSettingsToMapViews(this);
    }

    /// <summary>
    /// Lazily yields the control UIs that are docking control UIs; nothing when the manager is
    /// gone.
    /// </summary>
    internal IEnumerable<DockingControlUI> GetDockingControlUIs()
    {
        if (ControlUIManager == null)
        {
            yield break;
        }
        foreach (object item in ControlUIManager.Items)
        {
            if (item is DockingControlUI)
            {
                yield return (DockingControlUI)item;
            }
        }
    }

    /// <summary>
    /// Tells each docking control UI that a window layout has been applied.
    /// </summary>
    internal void NotifyDockingConfigApplied()
    {
        foreach (DockingControlUI dockingControlUI in GetDockingControlUIs())
        {
            dockingControlUI.NotifyDockingConfigApplied();
        }
    }

    /// <summary>
    /// Applies the window layout, only on a main form. Without an older layout element the docking
    /// config manager's default configuration is applied; with one, the docking manager loads it
    /// directly. If either fails, a critical status message is added and the standard arrangement
    /// is used. The form is refreshed in every case.
    /// </summary>
    protected virtual void InitDockingConfigAfterRead(XmlTextReader dockingConfigReader, LTXmlReaderHelper LTReader)
    {
        SetStatus(Document_Resources.LadenDerFensteranaordnung);
        PerformanceMonitor.BeginAction(Document_Resources.LadenDerFensteranaordnung);
        try
        {
            if (!(m_MainForm is IEMMainForm))
            {
                return;
            }
            IEMMainForm mainForm = (IEMMainForm)m_MainForm;
            if (dockingConfigReader == null)
            {
                try
                {
                    DockingConfigManager.Apply(mainForm, DockingConfigManager.DefaultConfig);
                    return;
                }
                catch (Exception error)
                {
                    LTReader.AddStatusInfo(XmlStatusInfoType.Critical, Properties.Resources.ErrorReadingWindowConfig, Properties.Resources.ErrorReadingWindowConfig_Message, error);
                    DockingHelper.ArrangeStandard(Form as IEMMainForm, this);
                    return;
                }
            }
            if (dockingConfigReader != null)
            {
                try
                {
                    mainForm.DockingManager.LoadConfigFromXml(dockingConfigReader);
                    return;
                }
                catch
                {
                    LTReader.AddStatusInfo(XmlStatusInfoType.Critical, Properties.Resources.ErrorReadingWindowConfig, Properties.Resources.ErrorReadingWindowConfig_Message);
                    DockingHelper.ArrangeStandard(Form as IEMMainForm, this);
                    NotifyDockingConfigApplied();
                    return;
                }
            }
            if (Form is IEMMainForm)
            {
                DockingHelper.ArrangeStandard(Form as IEMMainForm, this);
            }
        }
        finally
        {
            PerformanceMonitor.EndAction(Document_Resources.LadenDerFensteranaordnung);
            if (Form != null)
            {
                Form.Refresh();
            }
        }
    }

    /// <summary>
    /// Finishes the data sources once all elements are read.
    /// </summary>
    private void InitDataManagerAfterRead()
    {
        SetStatus(Document_Resources.Datenbindung);
        PerformanceMonitor.BeginAction(PerformanceSections.FinalDataInit);
        try
        {
            m_DataManager.FinalInit();
        }
        finally
        {
            PerformanceMonitor.EndAction(PerformanceSections.FinalDataInit);
        }
    }

    private void InitViewManagerAfterRead()
    {
    }

    /// <summary>
    /// Default for SortBindingsAfterRead, copied into each new document in InitInstance.
    /// </summary>
    public static bool DefaultSortBindingsAfterRead { get; set; } = false;

    public bool SortBindingsAfterRead { get; set; }

    /// <summary>
    /// Optionally sorts the bindings, then loads them. Bindings are loaded after the data and row
    /// state keys, and control UIs are bound only afterwards.
    /// </summary>
    private void InitDataBindingsAfterRead()
    {
        if (SortBindingsAfterRead)
        {
            SetStatus(Document_Resources.SortierenDerBindungen);
            PerformanceMonitor.BeginAction(Document_Resources.SortierenDerBindungen);
            try
            {
                m_DataBindingManager.SortBindings();
            }
            finally
            {
                PerformanceMonitor.EndAction(Document_Resources.SortierenDerBindungen);
            }
        }
        SetStatus(Document_Resources.Datenbindung);
        PerformanceMonitor.BeginAction(PerformanceSections.LoadDataBindings);
        try
        {
            m_DataBindingManager.LoadDataBindings();
        }
        finally
        {
            PerformanceMonitor.EndAction(PerformanceSections.LoadDataBindings);
        }
    }

    /// <summary>
    /// Starts the form's delayed initialisation timer; it needs a form.
    /// </summary>
    private void FinalInit()
    {
        Form.StartDelayedInitializeTimer();
    }

    /// <summary>
    /// Rebuilds row state keys from the reference layers; the counterpart of UpdateRowStateManager
    /// in WriteXml.
    /// </summary>
    private void InitRowStateManager()
    {
        PerformanceMonitor.BeginAction(PerformanceSections.InitRowStateManager);
        try
        {
            m_RowStateManager.Register.UpdateKeysFromReferenceLayers(this);
        }
        finally
        {
            PerformanceMonitor.EndAction(PerformanceSections.InitRowStateManager);
        }
    }

    /// <summary>
    /// True during ReadXml, including its finally block.
    /// </summary>
    public bool Initializing
    {
        get
        {
            return m_Initializing;
        }
        set
        {
            m_Initializing = value;
        }
    }

    /// <summary>
    /// Every status message is traced and sent as an error report, each in its own try/catch. The
    /// dialog appears only in interactive mode with messages present, and either with a visible
    /// form and SuppressHandleErrors off or when forced; forced calls use the active form as owner.
    /// The list is cleared in every case.
    /// </summary>
    internal void HandleErrors(bool force = false)
    {
        try
        {
            foreach (XmlStatusInfo item in XmlStatusInfoList)
            {
                try
                {
                    TraceHelper.TraceError($"HandleError: {item.XmlStatusInfoType}: {item.Title}", item.Exception);
                    TraceHelper.GetExceptionInfo(item.Title, item.Exception, null, out var title, out var content);
                    TraceHelper.SendErrorReport(this, item.Exception, GlobalConfig.Application.VersionString, title, content);
                }
                catch (Exception error)
                {
                    TraceHelper.TraceAndReportError(error);
                }
            }
            if (((Form != null && Form.Visible && !SuppressHandleErrors) || force) && XmlStatusInfoList.Count > 0 && GlobalConfig.UserInteractive)
            {
                XmlStatusInfoDialog xmlStatusInfoDialog = new XmlStatusInfoDialog();
                xmlStatusInfoDialog.XmlStatusInfoList.AddRange(XmlStatusInfoList);
                xmlStatusInfoDialog.Caption = Properties.Resources.XmlStatusInfoCaption;
                xmlStatusInfoDialog.Description = Properties.Resources.XmlStatusInfoDescription;
                using (new PleaseWaitSuspend())
                {
                    xmlStatusInfoDialog.ShowDialog(force ? System.Windows.Forms.Form.ActiveForm : ((IWin32Window)Form));
                    Telemetry.LogAction("ShowHandleErrorsDialog");
                }
            }
        }
        finally
        {
            XmlStatusInfoList.Clear();
        }
    }

    /// <summary>
    /// Runs commands for files of older format versions. Below 10.3.0 the automatic zoom is
    /// adjusted after asking; from 10.3.0 to below 10.3.5 the legend visibility is adjusted when
    /// the command is enabled; below 12.0.0 content legends are inserted when enabled. Example: a
    /// 10.2 file gets the zoom and content legend steps, an 11.0 file only the content legend step,
    /// and a 12.0 file none.
    /// </summary>
    internal async Task ShowInitialUIAsync()
    {
        var executionContext = new WinformsExecutionContext(Form);
        if (DocVersion < new Version(10, 3, 0))
        {
            var command = new CommandAnZoomautomatikAnpassen(this);
            await command.AskAndExecuteAsync(executionContext);
        }
        else if (DocVersion < new Version(10, 3, 5))
        {
            var command = new CommandLegendenSichtbarkeitAnpassen(this);
            command.Update(executionContext);
            if (command.Enabled)
            {
                await command.ExecuteAsync(executionContext);
            }
        }

        if (DocVersion < new Version(12, 0, 0))
        {
            CommandInhaltslegendenEinfuegen command = new CommandInhaltslegendenEinfuegen(this);
            command.Update(executionContext);
            if (command.Enabled)
            {
                await command.ExecuteAsync(executionContext);
            }
        }
    }

    public static event EventHandler AfterCreateDocument;

    /// <summary>
    /// Raised at the end of the constructor with the document as sender, before any file content is
    /// read.
    /// </summary>
    protected static void FireAfterCreateDocument(EMDocument doc)
    {
        if (EMDocument.AfterCreateDocument != null)
        {
            EMDocument.AfterCreateDocument(doc, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Iterates over a copy so entries can be removed while looping; files that cannot be deleted
    /// stay in the list and the error is reported.
    /// </summary>
    internal static void CleanupTempFiles(List<string> files)
    {
        foreach (string item in files.ToArray())
        {
            try
            {
                Trace.TraceInformation("CleanupTempFiles: Deleting '" + item + "'");
                File.Delete(item);
                files.Remove(item);
            }
            catch (Exception error)
            {
                TraceHelper.TraceAndReportError("CleanupTempFiles: Error deleting '" + item + "'", error);
            }
        }
    }

    /// <summary>
    /// Looks the name up in the running object table, which every manager feeds; a null name gives
    /// null.
    /// </summary>
    public ILTComponent FindNamedObject(string name)
    {
        if (name == null)
        {
            return null;
        }
        ILTComponent iLTComponent = RunningObjectTable[name];
        return iLTComponent;
    }

    public ILTComponent FindObjectByCaption(string caption)
    {
        return FindObjectByCaption(caption, nodeManagerFirst: false);
    }

    /// <summary>
    /// Searches the data sources, analyses, views, aggregation structures, reports and finally the
    /// node tree, returning the first match. With nodeManagerFirst, the node tree is searched first
    /// instead of last. Returns null when nothing matches.
    /// </summary>
    public ILTComponent FindObjectByCaption(string caption, bool nodeManagerFirst)
    {
        ILTComponent iLTComponent = null;
        if (nodeManagerFirst)
        {
            iLTComponent = NodeManager.Items.FindByCaption(caption);
            if (iLTComponent != null)
            {
                return iLTComponent;
            }
        }
        iLTComponent = DataManager.DataSources.FindByCaptionLocal(caption);
        if (iLTComponent != null)
        {
            return iLTComponent;
        }
        iLTComponent = AnalysisManager.Items.FindByCaptionLocal(caption);
        if (iLTComponent != null)
        {
            return iLTComponent;
        }
        iLTComponent = ViewManager.Items.FindByCaptionLocal(caption);
        if (iLTComponent != null)
        {
            return iLTComponent;
        }
        if (AggregationStructureManager != null)
        {
            iLTComponent = AggregationStructureManager.Items.FindByCaptionLocal(caption);
        }
        if (iLTComponent != null)
        {
            return iLTComponent;
        }
        iLTComponent = ReportsManager.Items.FindByCaptionLocal(caption);
        if (iLTComponent != null)
        {
            return iLTComponent;
        }
        if (!nodeManagerFirst)
        {
            iLTComponent = NodeManager.Items.FindByCaption(caption);
        }
        return iLTComponent;
    }

    /// <summary>
    /// Same order as the caption search with the node tree last, but matching names; the node tree
    /// uses Find instead of FindLocal.
    /// </summary>
    public ILTComponent FindObjectByName(string name)
    {
        ILTComponent iLTComponent = DataManager.DataSources.FindLocal(name);
        if (iLTComponent != null)
        {
            return iLTComponent;
        }
        iLTComponent = AnalysisManager.Items.FindLocal(name);
        if (iLTComponent != null)
        {
            return iLTComponent;
        }
        iLTComponent = ViewManager.Items.FindLocal(name);
        if (iLTComponent != null)
        {
            return iLTComponent;
        }
        if (AggregationStructureManager != null)
        {
            iLTComponent = AggregationStructureManager.Items.FindLocal(name);
        }
        if (iLTComponent != null)
        {
            return iLTComponent;
        }
        iLTComponent = ReportsManager.Items.FindLocal(name);
        if (iLTComponent != null)
        {
            return iLTComponent;
        }
        iLTComponent = NodeManager.Items.Find(name);
        return iLTComponent;
    }

    /// <summary>
    /// Resolves a caption path. A "_N#" or "__N" prefix means a name, so "_N#abc" looks up "abc". A
    /// path without a backslash is a caption searched with the node tree first. Two parts naming a
    /// known manager (case-insensitive), as in "Views\Sales", search only that manager and may
    /// return null. Any other path, such as "Page\Layer\Text", is searched in the papers of all map
    /// views.
    /// </summary>
    public ILTComponent FindObjectByCaptionPath(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        if (path.StartsWith("_N#") || path.StartsWith("__N"))
        {
            return FindObjectByName(path.Substring(3));
        }
        string[] pathParts = path.Split(new char[1] { '\\' });
        if (pathParts.Length <= 1)
        {
            return FindObjectByCaption(path, nodeManagerFirst: true);
        }
        if (pathParts.Length == 2)
        {
            string managerName = pathParts[0];
            string caption = pathParts[1];
            if (string.Equals(managerName, "Datasources", StringComparison.InvariantCultureIgnoreCase))
            {
                return DataManager.Items.FindByCaptionLocal(caption);
            }
            if (string.Equals(managerName, "Views", StringComparison.InvariantCultureIgnoreCase))
            {
                return ViewManager.Items.FindByCaptionLocal(caption);
            }
            if (string.Equals(managerName, "Structures", StringComparison.InvariantCultureIgnoreCase))
            {
                return AggregationStructureManager.Items.FindByCaptionLocal(caption);
            }
            if (string.Equals(managerName, "Analysis", StringComparison.InvariantCultureIgnoreCase))
            {
                return AnalysisManager.Items.FindByCaptionLocal(caption);
            }
            if (string.Equals(managerName, "Reports", StringComparison.InvariantCultureIgnoreCase))
            {
                return ReportsManager.Items.FindByCaptionLocal(caption);
            }
        }
        IEnumerable<BriveVik.WindowlessComponents.Special.Predefined.Paper> paths = 
            from c in NodeManager.Items.EnumerateChilds(false)
            where c is BriveVik.Easymap.Controls.MapView
            select ((BriveVik.Easymap.Controls.MapView)c).MapContainer.Zeichenflaeche;
        return paths.FindObjectByCaptionPath(path);
    }

    /// <summary>
    /// Walks the running object table and collects items whose type matches; deleted items are
    /// skipped unless requested, and asking for them trips an assertion. A null type throws.
    /// </summary>
    public List<ILTComponent> FindTypedObject(Type t, bool bEnumDeletedOnes)
    {
        if (t == null)
        {
            throw new ArgumentNullException("t");
        }
        if (bEnumDeletedOnes)
        {
            TraceHelper.Assert(false, false);
        }
        List<ILTComponent> foundObjects = new List<ILTComponent>();
        foreach (ILTComponent item in RunningObjectTable)
        {
            if (item != null && (item.GetType().MatchType(t) && (bEnumDeletedOnes || !item.Deleted)))
            {
                foundObjects.Add(item);
            }
        }
        return foundObjects;
    }

    /// <summary>
    /// The same search cast to T; each found item must really be a T.
    /// </summary>
    public List<T> FindTypedObject<T>(bool bEnumDeletedOnes) where T : ILTComponent
    {
        return FindTypedObject(typeof(T), bEnumDeletedOnes).ConvertAll((ILTComponent c) => (T)c);
    }

    /// <summary>
    /// Looks for the parent in the node tree, the bindings, the analyses and the reports, in that
    /// order; null when none has it.
    /// </summary>
    public ILTComponent FindParentOf(string Name)
    {
        ILTComponent iLTComponent = null;
        iLTComponent = LTComponentHelper.FindParentOf(NodeManager, Name);
        if (iLTComponent != null)
        {
            return iLTComponent;
        }
        iLTComponent = LTComponentHelper.FindParentOf(DataBindingManager, Name);
        if (iLTComponent != null)
        {
            return iLTComponent;
        }
        iLTComponent = LTComponentHelper.FindParentOf(AnalysisManager, Name);
        if (iLTComponent != null)
        {
            return iLTComponent;
        }
        iLTComponent = LTComponentHelper.FindParentOf(ReportsManager, Name);
        if (iLTComponent != null)
        {
            return iLTComponent;
        }
        return null;
    }

    public ILTComponent[] FindBoundComponents(ILTComponent source, Type bindingFilter, Type targetFilter)
    {
        return DocumentHelper.FindBoundComponents(this, source, bindingFilter, targetFilter);
    }

    public ILTComponent[] FindComponentsWithBinding(Type find, Type filter)
    {
        return DocumentHelper.FindComponentsWithBinding(this, find, filter);
    }
}
