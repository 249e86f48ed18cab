/*
 * Per-document state of the aggregation plugin: it wires a document into the plugin's helper
 * components, toolbar items, menu and event handlers, and removes them again. Attach only queues
 * the setup in AttachDelayed, so a Detach that runs before the queued action finds the count back
 * at zero and no setup happens. After each data binding, OnAfterBind links masks to structures by
 * name and queues ShapesAbrufen, which reads every element's Shape while reporting progress.
 * ReadXml and WriteXml persist the auto-open flag and the document-wide properties. Two counters
 * track nested integrity checks that other code brackets with Begin and End calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.CommandSupport.Controls;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using static BriveVik.Common.Resources;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Assignment.ComplexActions;
using BriveVik.Easymap.Aggregation.Assignment.DragDrop;
using BriveVik.Easymap.Aggregation.Commands.GeographicAreaCommands;
using BriveVik.Easymap.Aggregation.Commands.GeographicLayerCommands;
using BriveVik.Easymap.Aggregation.Factories.Internal;
using BriveVik.Easymap.Aggregation.MouseModes;
using BriveVik.Easymap.Aggregation.UI;
using BriveVik.Easymap.Aggregation.UI.ControlUI;
using BriveVik.Easymap.Aggregation.UI.Logging;
using BriveVik.Easymap.Aggregation.UI.Menu;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Naming;
using BriveVik.Easymap.Aggregation.UI.UIState;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.Dialogs.ToolbarAnpassen;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Maps.Aggregation.Layer.Masks;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Maps.Aggregation.Physical.PointStructures.Masks;
using BriveVik.Maps.DistanceMatrix;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Easymap.Aggregation {
  internal class AggregationPluginState : IEMPluginState, IXmlSerializable, IDisposable {
    #region Member fields
    private UIStateSupervisor m_uiStateSupervisor = new UIStateSupervisor();
    private EMDocument m_doc = null;
    private HugeEditGridViewController m_hugeEditGridViewController = new HugeEditGridViewController();
    /// <summary>
    /// Number of Attach calls minus Detach calls; setup runs only when Attach brings it to 1, and
    /// teardown only when Detach brings it back to 0 or below.
    /// </summary>
    private int attachCount = 0;
    /// <summary>
    /// Read through GetDistrictVerwaltungClosed; while true, ShowDistriktverwaltung does nothing
    /// unless its caller passes showAlways.
    /// </summary>
    internal bool _DistrictVerwaltungClosed = false;
    private AggregationDocWideProperties m_docWideProps = new AggregationDocWideProperties();
    /// <summary>
    /// Host toolstrip that currently holds the combo box and button taken from ZuordnungToolstrip;
    /// non-null means they are borrowed, and RemoveToolstrip uses it to give them back.
    /// </summary>
    private ToolStrip m_tsInsertedInto;
    /// <summary>
    /// Set by AddToolstrip and compared by reference in the visibility handler, together with the
    /// combo box field below.
    /// </summary>
    private ToolStripButton _LastZuordnungToolstripButton;
    private TypeDescriptionToolStripComboBox _LastZuordnungToolstripComboBox;
    public ZuordnungToolstrip ZuordnungToolstrip { get; private set; } = new ZuordnungToolstrip();
    /// <summary>
    /// Nesting depth of reference integrity checks; above zero while at least one Begin has no
    /// matching End yet.
    /// </summary>
    private int m_nRefIntegrityCheckRunning;
    private int m_nAggregateDataIntegrityCheckRunning;
    private BriveVik.Easymap.Aggregation.UI.Menu.MainFormMenu m_currentMainFormMenu = null;
    private BriveVik.Easymap.Aggregation.UI.Logging.AggregationLog m_log = new BriveVik.Easymap.Aggregation.UI.Logging.AggregationLog();
    private Aggregation.Components.StructureCreationManager m_scm = new Aggregation.Components.StructureCreationManager();
    private Dictionary<string, ZuordnungToolstrip> mergedToolstrips = new Dictionary<string, ZuordnungToolstrip>();
    private DocWideUndoHandling m_dwuh = new BriveVik.Easymap.Aggregation.Assignment.ComplexActions.DocWideUndoHandling();
    private GeographicLayerCommandsRegistry m_glcr = new BriveVik.Easymap.Aggregation.Commands.GeographicLayerCommands.GeographicLayerCommandsRegistry();
    private BriveVik.Easymap.Aggregation.Commands.GeographicAreaCommands.GeographicAreaCommandsRegistry m_gacr = new BriveVik.Easymap.Aggregation.Commands.GeographicAreaCommands.GeographicAreaCommandsRegistry();
    private DragDropZuordnungsmanager m_zuordnungsmanager = new BriveVik.Easymap.Aggregation.Assignment.DragDrop.DragDropZuordnungsmanager();
    /// <summary>
    /// Starts true and is overwritten by ReadXml; AttachDelayed clears it after its check, so a
    /// later WriteXml stores false.
    /// </summary>
    private bool m_bAutoOpenDistriktansicht = true;
    #endregion
    #region Construction
    /// <summary>
    /// The registry event is static, so this subscription holds the instance until Dispose removes
    /// it.
    /// </summary>
    public AggregationPluginState() {
      this.UIState = new UIState();
      m_docWideProps.PropertyChanged += new PropertyChangedEventHandler(DocWidePropsPropertyChanged);
      ExternalControlledToolbarItemRegistry.VisibilityExternalControlledRequested += new VisibilityExternalControlledEventHandler(ExternalControlledToolbarItemRegistry_VisibilityExternalControlledRequested);
    }
    #endregion
    #region IDisposable Members

    public bool Disposed { get; set; }

    /// <summary>
    /// Removing a freshly created delegate works because delegates compare by target and method.
    /// After ZuordnungToolstrip is nulled, Detach and AttachDelayed return early on the Disposed
    /// check before they would use it.
    /// </summary>
    public void Dispose() {
      Disposed = true;
      ExternalControlledToolbarItemRegistry.VisibilityExternalControlledRequested -= new VisibilityExternalControlledEventHandler(ExternalControlledToolbarItemRegistry_VisibilityExternalControlledRequested);
      DocumentWidePropertiesChanged = null;
      if(ZuordnungToolstrip != null) {
        ZuordnungToolstrip.Dispose();
        ZuordnungToolstrip = null;
      }
    }

    #endregion

    public UIState UIState { get; private set; }


    #region AggregationPluginState-Accessor
    /// <summary>
    /// Returns the first state object of this type that the plugin manager holds for the document,
    /// or null for a null document or when none is registered.
    /// </summary>
    public static AggregationPluginState GetAggregationPluginState(EMDocument document) {
      if(document == null)
        return null;
      IEnumerable<IXmlSerializable> loSerializables = EMApplication.Current.Plugins.GetDocumentStateObjects(document);
      foreach(IXmlSerializable serializable in EMApplication.Current.Plugins.GetDocumentStateObjects(document))
        if(serializable is AggregationPluginState)
          return serializable as AggregationPluginState;
      return null;
    }
    #endregion
    #region Methods: Attach / Detach
    /// <summary>
    /// The count is raised even on an unexpected second call, so every Attach needs one Detach
    /// before teardown can run. The setup is queued at the highest priority instead of running now.
    /// </summary>
    public void Attach(EMDocument doc) {
      attachCount++;
      // The work of the plugin is deferred on the _first_ attach.
      // A _second_ attach (of a duplicate plugin instance) is not expected, but it is checked for anyway.
      if(attachCount==1)
        Deferrer.EnqueueDeferredAction(() => AttachDelayed(doc), Deferrer.Priority.MaxPossible);
      else
        TraceHelper.Assert(false, "Nicht-Matchende Attach/Detach-Aufrufe");
    }
    /// <summary>
    /// Both guards let an earlier Dispose or Detach cancel the queued setup: after Attach then
    /// Detach, attachCount is 0 and nothing is wired.
    /// </summary>
    private void AttachDelayed(EMDocument doc) {
      if(Disposed)
        return;
      if(attachCount<1)
        return;
      // Must come first, because the Document property used by the steps below just returns this
      // field.
      m_doc = doc;
      ZuordnungToolstrip.Document = m_doc;
      AddDistriktverwaltungIfMissing();
      AddToolstrips();
      AddMenu();

      Document.NodeManager.Items.ItemAdded += new ItemAddedEventHandler(Document_NodeManager_Items_ItemAdded);
      Document.DataBindingManager.AsyncDataBindFinished += new EventHandler(DataBindingManager_AsyncDataBindFinished);

      // Runs the after-bind work once now; the AsyncDataBindFinished handler subscribed above runs
      // it again after each later binding.
      OnAfterBind();

      m_zuordnungsmanager.Document = doc;
      m_uiStateSupervisor.Document = doc;
      m_hugeEditGridViewController.Document = doc;
      m_scm.Document = doc;
      m_glcr.Document = doc;
      m_gacr.Document = doc;
      m_dwuh.Document = doc;

      // Opens the view with showAlways set, so a stored closed flag does not block it; afterwards
      // the flag is cleared whether or not the view opened.
      if(m_bAutoOpenDistriktansicht && DocumentWideProperties != null && DocumentWideProperties.UsePlanungsmodus) {
        OnCmdOpenDistriktansicht(true);
      }
      m_bAutoOpenDistriktansicht = false;

      // Keeps the menu commands in step with structure changes; Detach removes this handler before
      // anything else.
      if(Document.AggregationStructureManager != null)
        Document.AggregationStructureManager.Changed += new LTComponentChangedEventHandler(AggregationStructureManager_Changed);

      DynamicLayerLogicalLayerReplaceOperation.Register();

      // Registers the naming singleton as the document's ILayerNamingSupport service on each
      // delayed attach.
      Document.Services.Add(typeof(BriveVik.Maps.Providers.SpecialSupports.ILayerNamingSupport), Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Naming.DistrictNaming.Instance);
    }
    /// <summary>
    /// The count is lowered before the Disposed check, so calls stay balanced after Dispose.
    /// Teardown undoes AttachDelayed roughly in reverse, and m_doc is cleared last because the
    /// earlier steps read Document. If AttachDelayed never ran, Document and m_tsInsertedInto are
    /// null and the guarded steps are skipped.
    /// </summary>
    public void Detach() {
      attachCount--;
      if(Disposed)
        return;
      if(attachCount>0) {
        TraceHelper.Assert(false, "Nicht-Matchende Attach/Detach-Aufrufe");
        return;
      }
      if(Document?.AggregationStructureManager != null)
        Document.AggregationStructureManager.Changed -= new LTComponentChangedEventHandler(AggregationStructureManager_Changed);

      RemoveToolstrips();
      m_zuordnungsmanager.Document = null;
      m_uiStateSupervisor.Document = null;
      m_hugeEditGridViewController.Document = null;
      m_scm.Document = null;
      m_glcr.Document = null;
      m_gacr.Document = null;
      m_dwuh.Document = null;
      if(Document != null) {
        Document.NodeManager.Items.ItemAdded -= new ItemAddedEventHandler(Document_NodeManager_Items_ItemAdded);
        Document.DataBindingManager.AsyncDataBindFinished -= new EventHandler(DataBindingManager_AsyncDataBindFinished);
      }
      // Null when AddMenu returned early because the license edition did not allow it; then there
      // is no menu or command to remove.
      if(m_currentMainFormMenu != null) {
        if(Document != null) {
          Document.MainForm.MainMenuStrip.Items.Remove(m_currentMainFormMenu);
          // Removes exactly the command objects that AddMenu may have registered on the main form.
          if(Document.MainForm is ICommandSupport commandSupport)
            foreach(Command cmd in m_currentMainFormMenu.MenuCommands)
              commandSupport.Commands.Remove(cmd);
        }
        m_currentMainFormMenu = null;
      }
      ZuordnungToolstrip.Document = null;
      m_doc = null;
    }
    #endregion

    /// <summary>
    /// Null before the queued AttachDelayed runs and again after Detach.
    /// </summary>
    public EMDocument Document {
      get {
        return m_doc;
      }
    }
    public AggregationDocWideProperties DocumentWideProperties {
      get {
        return m_docWideProps;
      }
    }
    /// <summary>
    /// Raised by ReadXml after the properties object is replaced; Dispose drops all subscribers.
    /// </summary>
    public event EventHandler DocumentWidePropertiesChanged;

    /// <summary>
    /// Only a change of UsePlanungsmodus refreshes the menu commands; other property changes are
    /// ignored here.
    /// </summary>
    void DocWidePropsPropertyChanged(object sender, PropertyChangedEventArgs e) {
      if(e.PropertyName == "UsePlanungsmodus" && m_currentMainFormMenu != null)
        m_currentMainFormMenu.UpdateCommands();
    }
    void AggregationStructureManager_Changed(object sender, LTComponentChangedEventArgs e) {
      if(m_currentMainFormMenu != null)
        m_currentMainFormMenu.UpdateCommands();
    }

    #region IXmlSerializable Members
    public XmlSchema GetSchema() {
      return null;
    }
    private void WriteZuordnungState(MapView mv, LTXmlWriterHelper LTWriter) {
      string strLastPrefDestLayerName = ZuordnungToolstrip.GetLastPreferredDestinationName(mv);
      if(strLastPrefDestLayerName != null)
        LTWriter.WriteAttributeString(mv.Name + "_LastPreferredDestinationName", strLastPrefDestLayerName);
    }
    private void ReadZuordnungState(MapView mv, LTXmlReaderHelper LTReader) {
      string strCurrentLayerName = LTReader.GetAttribute(mv.Name + "_LastPreferredDestinationName");
      if(!string.IsNullOrEmpty(strCurrentLayerName))
        ZuordnungToolstrip.SetLastPreferredDestinationName(mv, strCurrentLayerName);
    }
    /// <summary>
    /// The attribute defaults to false when absent. The handler is removed before Read and added
    /// back afterwards, so it ends up attached exactly once to whatever object Read returns.
    /// Subscribers are told of the new properties while the handler is detached, so this read does
    /// not refresh the menu.
    /// </summary>
    public void ReadXml(XmlReader reader) {
      LTXmlReaderHelper LTReader = new LTXmlReaderHelper(reader);
      m_bAutoOpenDistriktansicht = LTReader.GetAttribute("AutoOpenDistriktansicht", false);
      LTReader.ReadElements(null);
      m_docWideProps.PropertyChanged -= new PropertyChangedEventHandler(DocWidePropsPropertyChanged);
      m_docWideProps = LTReader.Read("DocumentWideProperties", m_docWideProps) as AggregationDocWideProperties;
      if(DocumentWidePropertiesChanged != null)
        DocumentWidePropertiesChanged(this, EventArgs.Empty);
      m_docWideProps.PropertyChanged += new PropertyChangedEventHandler(DocWidePropsPropertyChanged);
    }
    /// <summary>
    /// Writes the same attribute and element names that ReadXml expects.
    /// </summary>
    public void WriteXml(XmlWriter writer) {
      LTXmlWriterHelper LTWriter = new LTXmlWriterHelper(writer);
      LTWriter.WriteAttributeString("AutoOpenDistriktansicht", m_bAutoOpenDistriktansicht);
      LTWriter.Write("DocumentWideProperties", m_docWideProps, null);
    }
    #endregion

    public AggregationLog AggregationLog {
      get { return m_log; }
    }

    #region DistrictVerwaltung
    /// <summary>
    /// Returns false when the document has no aggregation state.
    /// </summary>
    internal static bool GetDistrictVerwaltungClosed(EMDocument document) {
      AggregationPluginState pluginState = GetAggregationPluginState(document);
      return (pluginState!=null) ? pluginState._DistrictVerwaltungClosed : false;
    }
    /// <summary>
    /// Does nothing when the document has no aggregation state.
    /// </summary>
    internal static void SetDistrictVerwaltungClosed(EMDocument document, bool value) {
      AggregationPluginState pluginState = GetAggregationPluginState(document);
      if(pluginState!=null)
        pluginState._DistrictVerwaltungClosed = value;
    }
    #endregion
    #region Distriktverwaltung öffnen
    /// <summary>
    /// Without showAlways, an existing view is left alone and a closed flag stops it entirely. With
    /// showAlways, an existing view is activated, and only when none exists is a new one created
    /// and shown.
    /// </summary>
    internal static void ShowDistriktverwaltung(BriveVik.Easymap.App.Doc.EMDocument document, bool showAlways) {
      if(!showAlways && GetDistrictVerwaltungClosed(document))
        return;
      ILTComponent aggregationsansicht = document.NodeManager.Items.FindByTypeLocal(typeof(Aggregationsansicht)).FirstOrDefault();
      if(aggregationsansicht!=null) {
        if(showAlways)
          document.Form.ActivateComponent(aggregationsansicht);
        return;
      }
      Aggregationsansicht aa = new Aggregationsansicht();
      DocumentHelper.CreateView(document, aa, new AggregationsansichtControlUI(), aa.Caption);
    }
    private void AddDistriktverwaltungIfMissing() {
    }
    #endregion

    #region Zuordnungstoolleiste
    private void AddToolstrips() {
      AddToolstrip();
    }
    /// <summary>
    /// Calling this twice without RemoveToolstrip in between throws. Only the first toolstrip of
    /// the main form is used; if there is none, nothing is borrowed and RemoveToolstrip later has
    /// nothing to undo.
    /// </summary>
    private void AddToolstrip() {
      if(m_tsInsertedInto != null) // <-- Exception eigentlich.
        throw new InvalidOperationException();
      m_tsInsertedInto = Document?.MainForm?.ToolStrips?.FirstOrDefault();
      if(m_tsInsertedInto == null)
        return;
      TypeDescriptionToolStripComboBox li = ZuordnungToolstrip.ComboBoxZuordnungsebene;
      // If an item with the same name is already in the host, it is removed and its slot reused.
      // Otherwise the item goes before the first item whose MergeIndex is not lower. For example,
      // with host indices 100 and 200, the combo box (178) lands at position 1.
      li.MergeIndex = 178;
      ToolStripItem tsc = m_tsInsertedInto.Items[li.Name];
      int k = 0;
      if(tsc != null) {
        k = m_tsInsertedInto.Items.IndexOf(tsc);
        m_tsInsertedInto.Items.RemoveAt(k);
      }
      else {
        while(k < m_tsInsertedInto.Items.Count && m_tsInsertedInto.Items[k].MergeIndex < li.MergeIndex)
          k++;
      }
      // Taken out of its own toolstrip before it is inserted into the host, so it moves rather
      // than appearing twice.
      ZuordnungToolstrip.Items.Remove(li);
      m_tsInsertedInto.Items.Insert(k, li);
      _LastZuordnungToolstripComboBox = li;

      ToolStripButton lbListZuordnung = ZuordnungToolstrip.ButtonZuordnungsmodus;
      // With 177 it sorts just before the combo box (178) inserted above, unless another item with
      // MergeIndex 177 comes first.
      lbListZuordnung.MergeIndex = 177;
      tsc = m_tsInsertedInto.Items[lbListZuordnung.Name];
      k = 0;
      if(tsc != null) {
        k = m_tsInsertedInto.Items.IndexOf(tsc);
        m_tsInsertedInto.Items.RemoveAt(k);
      }
      else {
        while(k < m_tsInsertedInto.Items.Count && m_tsInsertedInto.Items[k].MergeIndex < lbListZuordnung.MergeIndex)
          k++;
      }
      ZuordnungToolstrip.Items.Remove(lbListZuordnung);
      m_tsInsertedInto.Items.Insert(k, lbListZuordnung);
      _LastZuordnungToolstripButton = lbListZuordnung;

    }
    /// <summary>
    /// OR-ing keeps a true already set by another handler; the object casts force a reference
    /// comparison for the two borrowed items.
    /// </summary>
    void ExternalControlledToolbarItemRegistry_VisibilityExternalControlledRequested(object sender, VisibilityExternalControlledEventArgs e) {
        e.ExternalControlledVisibility |= (object)e.ToolStripItem == (object)_LastZuordnungToolstripButton;
        e.ExternalControlledVisibility |= (object)e.ToolStripItem == (object)_LastZuordnungToolstripComboBox;
    }
    private void RemoveToolstrips() {
      RemoveToolstrip();
    }
    /// <summary>
    /// Returns both items to ZuordnungToolstrip, appended at its end, and clears the host so
    /// AddToolstrip may run again.
    /// </summary>
    private void RemoveToolstrip() {
      if(m_tsInsertedInto == null)
        return;
      TypeDescriptionToolStripComboBox li = ZuordnungToolstrip.ComboBoxZuordnungsebene;
      m_tsInsertedInto.Items.Remove(li);
      ZuordnungToolstrip.Items.Add(li);
      ToolStripButton lbListZuordnung = ZuordnungToolstrip.ButtonZuordnungsmodus;
      m_tsInsertedInto.Items.Remove(lbListZuordnung);
      ZuordnungToolstrip.Items.Add(lbListZuordnung);
      m_tsInsertedInto = null;
    }
    #endregion

    #region IsReferenceIntegrityCheckRunning
    /// <summary>
    /// Stays true while any Begin call lacks its End call, so nested checks are supported if
    /// callers pair the calls.
    /// </summary>
    public bool IsReferenceIntegrityCheckRunning {
      get {
        return m_nRefIntegrityCheckRunning > 0;
      }
    }
    internal void BeginReferenceIntegrityCheck() {
      m_nRefIntegrityCheckRunning++;
    }
    internal void EndReferenceIntegrityCheck() {
      m_nRefIntegrityCheckRunning--;
    }
    #endregion
    #region IsAggregateDataIntegrityCheckRunning
    public bool IsAggregateDataIntegrityCheckRunning {
      get {
        return m_nAggregateDataIntegrityCheckRunning > 0;
      }
    }
    internal void BeginAggregateDataIntegrityCheck() {
      m_nAggregateDataIntegrityCheckRunning++;
    }
    internal void EndAggregateDataIntegrityCheck() {
      m_nAggregateDataIntegrityCheckRunning--;
    }
    #endregion

    #region Menu
    /// <summary>
    /// True only for the District license edition; AddMenu uses it to decide whether the menu is
    /// added.
    /// </summary>
    public static bool AllowDistrictMode(EMDocument document) {
      BriveVik.Easymap.App.EMApplication.LicenseInfo licInfo = EMApplication.Current.GetLicenseInfo(document);
      return licInfo.Edition == Easymap.App.EMApplication.EMEdition.District;
    }
    /// <summary>
    /// Inserting at position 6 needs the main menu strip to hold at least six items already.
    /// Commands are registered only when the first one's name is missing, so an already registered
    /// set is not added a second time.
    /// </summary>
    private void AddMenu() {
      TraceHelper.Assert(m_currentMainFormMenu==null);
      if(!AllowDistrictMode(Document))
        return;
      m_currentMainFormMenu = new Easymap.Aggregation.UI.Menu.MainFormMenu(Document.MainForm.MainMenuStrip);
      m_currentMainFormMenu.Document = Document;
      Document.MainForm.MainMenuStrip.Items.Insert(6, m_currentMainFormMenu);
      ICommandSupport commandSupport = Document.MainForm as ICommandSupport;
      Command command = m_currentMainFormMenu.MenuCommands.FirstOrDefault();
      if(commandSupport != null && command != null && !commandSupport.Commands.Contains(command.Name)) {
        foreach(Command cmd in m_currentMainFormMenu.MenuCommands)
          commandSupport.Commands.Add(cmd);
      }
      m_currentMainFormMenu.Update();
    }
    #endregion

    private void OnMapviewAdded(MapView mv) {
    }


    private void Document_NodeManager_Items_ItemAdded(object sender, ItemAddedEventArgs e) {
      MapView mv = (sender as MapView);
      if(mv != null)
        OnMapviewAdded(mv);
    }
    private void DataBindingManager_AsyncDataBindFinished(object sender, EventArgs e) {
      OnAfterBind();
    }
    internal bool DocumentBindingComplete { get; private set; }
    /// <summary>
    /// Masks can resolve their structures by name only once binding has filled the structure
    /// manager, so they are connected here, after each binding.
    /// </summary>
    private void OnAfterBind() {
      ConnectMasks();
      AssignmentHelper.ClearLastModified(Document);
      DocumentBindingComplete = true;
      EMAggregationDeferrer.EnqueueDeferredAction(Document, ShapesAbrufen, Deferrer.Priority.MaxPossible);
    }

    /// <summary>
    /// Reads each element's Shape, largest structures first, while reporting progress; it cannot be
    /// canceled and is skipped for the Easymap file format. Progress is sent on each structure's
    /// first element and otherwise at most about once per second. The percentage counts only
    /// non-null shapes: with 500, 300 and 200 elements and all shapes present, the second structure
    /// starts at 500 * 100 / 1000 = 50 percent.
    /// </summary>
    void ShapesAbrufen() {
      TraceHelper.Assert(Document != null, "Falsch aus dem Deferrer aufgerufen?");
      if(Document == null)
        return;

      if(Document.DocumentFileFormat==EMDocumentFileFormat.Easymap)
        return;

      ProgressEventArgs PEA = new ProgressEventArgs(this, AggregationPluginResources.BerechnungDerDistriktpolygone);
      PEA.CancelSupported = false;
      // Total element count over the same filtered structures, used as the denominator; with no
      // elements the loops below never run, so it is never divided by.
      int nShapesCount = 0;
      foreach(AggregationStructure structure in StructuralTree.KeineStandorte(StructuralTree.KeineGeloeschten(Document.AggregationStructureManager.Strukturen)))
        nShapesCount += (int)structure.Elements.Count;

      Stopwatch stopWatch = new Stopwatch();
      stopWatch.Start();
      if(Document.PerformanceMonitor != null)
        Document.PerformanceMonitor.BeginAction(AggregationPluginResources.BerechnungDerDistriktpolygone);
      int nShapeIndex = 0;
      foreach(AggregationStructure _ast in StructuralTree.KeineStandorte(StructuralTree.KeineGeloeschten(Document.AggregationStructureManager.Strukturen)).OrderByDescending(_ast => _ast.Elements.Count)) {
        bool bFirst = true;
        foreach(AggregationStructureElement _asel in _ast.Elements) {
          if(stopWatch.ElapsedMilliseconds > 1000 || bFirst) {
            PEA.Text = string.Format("{0}\n({1})", AggregationPluginResources.BerechnungDerDistriktpolygone, ((ILTComponent)((object)_ast)).Caption);
            PEA.Percent = nShapeIndex * 100f / nShapesCount;
            Document.SomeProgressChanged(this, PEA);
            stopWatch.Restart();
          }
          bFirst = false;
          PolyPolygonF shape = _asel.Shape;
          if(shape != null)
            nShapeIndex++;
        }
      }
      if(Document.PerformanceMonitor != null)
        Document.PerformanceMonitor.EndAction(AggregationPluginResources.BerechnungDerDistriktpolygone);
      // A final report marked finished follows the BeginAction and EndAction pair.
      PEA.Finished = true;
      Document.SomeProgressChanged(this, PEA);
    }

    #region DistriktansichtÖffnen
    internal void OnCmdOpenDistriktansicht(bool showAlways) {
      ShowDistriktverwaltung(Document, showAlways);
    }
    /// <summary>
    /// Removes the docking control of the first Aggregationsansicht found; does nothing when there
    /// is none.
    /// </summary>
    internal void OnCmdCloseDistriktansicht() {
      ILTComponent aggregationsansicht = Document.NodeManager.Items.FindByTypeLocal(typeof(Aggregationsansicht)).FirstOrDefault();
      if(aggregationsansicht != null)
        Document.DockingConfigManager.RemoveDockingControl(aggregationsansicht);
    }
    /// <summary>
    /// Open means an Aggregationsansicht exists and its bound UI is a visible DockingControlUI; any
    /// missing piece gives false.
    /// </summary>
    internal bool IsDistriktansichtOpen() {
      if(Document == null)
        return false;
      ILTComponent aggregationsansicht = Document.NodeManager.Items.FindByTypeLocal(typeof(Aggregationsansicht)).FirstOrDefault();
      if(aggregationsansicht != null) {
        DockingControlUI dockingControlUI = Document.ControlUIManager.FindByBoundControl(aggregationsansicht.Name) as DockingControlUI;
        return dockingControlUI?.IsVisible ?? false;
      }
      return false;
    }
    #endregion

    /// <summary>
    /// Already linked masks are skipped. An unresolved name leaves Struktur null, so the next
    /// OnAfterBind tries again.
    /// </summary>
    void ConnectAggregationStructureMasks(AggregationLayerDefinedMask sm) {
      if(sm == null || sm.Struktur != null)
        return;
      AggregationStructure structure = Document.AggregationStructureManager.FindComponentByName(sm.StrukturName) as AggregationStructure;
      if(structure != null)
        sm.Struktur = structure;
    }
    void ConnectPointStructureMasks(PointStructureDefinedMask sm) {
      if(sm == null || sm.Struktur != null)
        return;
      PointStructureBase pointStructure = Document.AggregationStructureManager.FindComponentByName(sm.StrukturName) as PointStructureBase;
      if(pointStructure != null)
        sm.Struktur = pointStructure;
    }
    /// <summary>
    /// Each mask is offered to both connectors; the connector whose type does not match receives
    /// null and returns at once.
    /// </summary>
    private void ConnectMasks() {
      foreach(IMaskable obj in Document.NodeManager.FindByType<IMaskable>(false)) {
        ConnectAggregationStructureMasks((obj as ISimpleMaskable).Mask as AggregationLayerDefinedMask);
        ConnectPointStructureMasks((obj as ISimpleMaskable).Mask as PointStructureDefinedMask);
      }
    }

    bool IsAggObject(Object obj) {
      AggregationStructure strukt = obj as AggregationStructure;
      if(strukt != null)
        return !strukt.ReadOnly;
      AggregationLayerBaseElement elem = obj as AggregationLayerBaseElement;
      return elem != null && (elem.Struktur == null || !elem.Struktur.ReadOnly);
    }
  }
}
