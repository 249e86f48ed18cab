/*
 * Builds and wires up aggregation structures in an Easymap document: it creates the structure
 * component, resolves its base layer, sets up the district property store and the reference table
 * that assigns base-layer keys to district keys. The property store is either a local raw-data
 * table, filled by copying or by lookup columns from an external table, or a distinct wrapper over
 * an external table. The reference is integrated into the parent structure's table, taken or
 * copied from an external table, or created as an empty From/To table, and then gets a lock column
 * and an invariant reference table. All choices come from public properties set beforehand, such
 * as Document, UseHierarchie, UseMultiassignment and the two external definitions. Tables created
 * while SuspendUndoForNewTables is on are collected and get undo back only through
 * StartDataTableUndos. SetKopplung and RunIntegrityChecks then register key columns with the
 * RowStateManager and bring keys and reference in line.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Reflection;
using System.Data;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
//
using BriveVik.Common.Collections;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Spatial;
using BriveVik.Common.Threading;
using BriveVik.Common.Utilities;
using BriveVik.Common.Xml;
//
using BriveVik.Data.Aggregation;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns;
using BriveVik.Data.Common.Indexing;
using BriveVik.Data.Common.Columns.Expression;
using BriveVik.Data.Common.Columns.Reference;
//
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.DataManager.FormatSettings;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.DataBinding.DataSourceDependencies;
using BriveVik.Easymap.App.Geocoder.AnalysisGeocoder;
using BriveVik.Easymap.App.CalculatedData;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.UI.ControlUI;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Factories.Bindings;
using BriveVik.Easymap.Aggregation.Factories.Internal;
using BriveVik.Easymap.Aggregation.AggregateData;
using BriveVik.Easymap.Aggregation.Data;
using BriveVik.Easymap.Aggregation.Data.CalculatedData;
using LinkedReferenceIntegrityCheckedDataSource_Internal = BriveVik.Easymap.Aggregation.Data.LinkedReferenceIntegrityCheckedDataSource_Internal;
using BriveVik.Easymap.Aggregation.References;
using BriveVik.Easymap.Aggregation.Sperrung;
using BriveVik.Easymap.Aggregation.Bindings;
//
using BriveVik.Maps.Providers;
using BriveVik.Maps.Aggregation.Components;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Layer.PointStructures;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Common;
using BriveVik.Maps.Aggregation.Common.Internal;
using BriveVik.Maps.Aggregation.Physical;
using static System.ExtensionMethods;
//
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using static BriveVik.Easymap.Aggregation.Factories.Internal.DataTableHelpers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Services.Geocoding.AdressGeocoding;

namespace BriveVik.Easymap.Aggregation.Factories
{
  /// <summary>Factor, um eine AggregationsStruktur aus Parametern heraus zu erstellen.</summary>
  public class EMAggregationStructureFactory
  {
    #region Konstanten: Für Rohdaten
    /// <summary>Der Name der Key-Spalte in der Ableitungstabelle für die datenorientierte Ebene. Wird auch als Provider-Keyname verwendet.</summary>
    public const string KeyColumnName = "_Key";
    /// <summary>Der Name der Namen-Spalte in der Ableitungstabelle für die datenorientierte Ebene.</summary>
    public const string NameColumnName = "_Name";
    /// <summary>
    /// Column names of the raw property-store table that InitPropertyStoreCopy builds and that its
    /// district data provider is pointed at; InitPropertyStoreWrapper_UseSrceColumn also keeps
    /// external columns that happen to carry the _Loc_Lat or _Loc_Lon name.
    /// </summary>
    public const string FillColumnName = "_Fill";
    public const string WeightColumnName = "_Weight";
    /// <summary>
    /// LockStateColumnName holds the district lock state as a ushort in the raw table;
    /// RefLockStateColumnName is the lock column that AppendLockColumn adds to or finds in a
    /// reference table.
    /// </summary>
    public const string LockStateColumnName = "_LockState";
    public const string RefLockStateColumnName = "_RefLockState";
    public const string LocLatColumnName = "_Loc_Lat";
    public const string LocLonColumnName = "_Loc_Lon";
    #endregion

    #region Konstanten: Für die invariante Zuordnungstabelle
    /// <summary>
    /// CreateInvariantDataSource names its columns with these values, and
    /// InitReferenceInvariantDataSource stores the same names on the reference, so both sides stay
    /// in agreement only while they come from these fields.
    /// </summary>
    private static string DefaultInvariantFromColumnName = "_ref_von";
    private static string DefaultInvariantToColumnName = "_ref_nach";
    private static string DefaultInvariantLockColumnName = "_ref_sperrung";
    #endregion

    /// <summary>
    /// BaseLayer is resolved by InitBaseLayer before being stored on the structure;
    /// ExternalReferenceDefinition, when set, makes InitReference build the reference from that
    /// external table instead of an empty one.
    /// </summary>
    public IGeographicStructure BaseLayer = null;
    private ExternalPropertyStoreDef m_externalPropertyStoreDefinition;
    public ExternalReferenceDef ExternalReferenceDefinition = null;

    /// <summary>
    /// Bei false wird die Invariant Physical Reference Tabelle nicht angelegt.
    /// So kann man schutz gegen mißbrauch von Zuordnungen bereitstellen.
    /// </summary>
    public bool ShouldCreateInvariantDataSource = true;
    /// <summary>
    /// Tables whose undo generation InitTableUndo suspended; StartDataTableUndos resumes each of
    /// them and empties the list, so until it is called these tables produce no undo entries.
    /// </summary>
    private List<EMDataSource> m_dsWithSuspendedUndo = new List<EMDataSource>();

    /// <summary>
    /// Defaults: no hierarchy and multi-assignment on. HierarchieStellenEinzeln starts at 1 and is
    /// only copied to InformationalHierarchicalKeyLen by InitReference when SetInformationalKeyLen
    /// is true.
    /// </summary>
    public EMAggregationStructureFactory()
    {
      UseHierarchie = false;
      UseMultiassignment = true;
      HierarchieStellenEinzeln = 1;
    }

    /// <summary>
    /// Most Init methods read the document from here, and several throw InvalidOperationException
    /// when it is still null.
    /// </summary>
    public EMDocument Document { get; set; }
    public bool UseHierarchie { get; set; }
    public bool SetInformationalKeyLen { get; set; }
    public int HierarchieStellenEinzeln { get; set; }
    public bool UseMultiassignment { get; set; }
    /// <summary>
    /// InitReference sets this to true on its own whenever UseHierarchie is on, so for hierarchies
    /// the integrated variant is tried first regardless of the caller's value.
    /// </summary>
    [Description("Bei höheren Distriktebenen wird die Zuordnungstabelle in die Basisebene integriert")]
    public bool UseIntegratedReference { get; set; }

    /// <summary>
    /// Hands the document to a fresh binding manager, which inserts the bindings for the given
    /// structure; without a document it throws before anything is created.
    /// </summary>
    public void InitBindings(AggregationStructureComponent ast)
    {
      if (Document == null) throw new InvalidOperationException("Document == null");

      AggregationStructureFactoryBindingManager b = new AggregationStructureFactoryBindingManager();
      b.Document = this.Document;
      b.InsertBindings(ast);
    }
    /// <summary>
    /// Gives the document to the reference integrity and the property-store integrity, each only if
    /// present; RunReferenceIntegrityWithQuickRemove later runs the reference integrity and depends
    /// on this step.
    /// </summary>
    public void InitIntegrities(EMAggregationStructureComponent ast)
    {
      IEMDocumentProperty integrity = ast.ReferenceIntegrity;
      if (integrity != null) integrity.Document = Document;

      IEMDocumentProperty propertyStoreIntegrity = ast.PropertyStoreIntegrity;
      if (propertyStoreIntegrity != null) propertyStoreIntegrity.Document = Document;
    }
    /// <summary>
    /// Runs the reference integrity with AllowQuickRemove switched on only when the reference table
    /// is not an EMDataSource or has undo suspended. For an EMDataSource that still records undo
    /// the flag is false during the run. The previous flag is restored in finally, even if Run
    /// throws.
    /// </summary>
    private void RunReferenceIntegrityWithQuickRemove(AggregationStructureComponent ast)
    {
      var ast2 = ast as EMAggregationStructureComponent;
      if (ast2 == null || ast2.ReferenceIntegrity == null) return;
      
      var dsref = ast2.Reference as BriveVik.Maps.Aggregation.References.DataSourceReference;
      bool bOldAllowQuickRemove=false;
      if (dsref != null)
      {
        var ds = dsref.DataSource as EMDataSource;
        bOldAllowQuickRemove = dsref.AllowQuickRemove;
        dsref.AllowQuickRemove = ds == null || ds.IsGenerateUndoSuspended;
      }
      try
      {
        ast2.ReferenceIntegrity.Run();
      }
      finally
      {
        if (dsref != null) dsref.AllowQuickRemove = bOldAllowQuickRemove;
      }
    }
    /// <summary>Synchronisiert mittels der den HierarchicalKeyBindings stattfindenden Synchronisation die Reference mit den Keyspalten.</summary>
    public void RunIntegrityChecks(AggregationStructureComponent ast)
    {
      // Each HierarchicalKeyBinding starting at this structure pushes its keys into the reference;
      // the ThrowException mode means the first failing binding stops the remaining checks and the
      // reference integrity below.
      foreach (HierarchicalKeyBinding b in Document.DataBindingManager.FindFrom(ast.Name, typeof(HierarchicalKeyBinding)))
      {
        b.RunIntegrityCheck(HierarchicalKeyBinding.IntegrityOptions.SynvKeyToReference, HierarchicalKeyBinding.ErrorResolutionModes.ThrowException);
      }

      // With a hierarchy whose base layer is not itself an aggregation structure, the static check
      // is run directly on the structure and the document, since no parent structure binding
      // covers that level.
      if (UseHierarchie && !(ast.BaseLayer is AggregationStructure)) HierarchicalKeyBinding.RunIntegrityCheck(HierarchicalKeyBinding.IntegrityOptions.SynvKeyToReference, HierarchicalKeyBinding.ErrorResolutionModes.ThrowException, ast, Document);

      // Runs last, so the reference integrity sees the keys already synchronized by the
      // hierarchical checks above.
      this.RunReferenceIntegrityWithQuickRemove(ast);
    }

    /// <summary>Setzt die Bezeichnung der Datenquelle und überträgt sie auf die daran gebundenen Tabellenansichten.</summary>
    public static void RecaptionDataSource(DataSource ds, EMDocument doc, string newCaption)
    {
      // The caption is set on the data source first and then copied from it to each bound
      // GridControl component; null entries in the result are skipped.
      ds.Caption = newCaption;
      foreach (ILTComponent dependentComponent in DocumentHelper.FindBoundComponents(doc, ds, null, typeof(BriveVik.Easymap.Controls.GridControl.GridControl)))
      {
        if (dependentComponent != null) dependentComponent.Caption = ds.Caption;
      }
    }
    /// <summary>
    /// Stores the XML type name of LTKeyComparerIndex under PreferredJoinIndexType in the column's
    /// extended properties; every key and reference column built in this class gets this mark.
    /// </summary>
    private void SetKeyColumnMetadata(Column c)
    {
      string pjit = XmlConvertDataType.ToString(typeof(LTKeyComparerIndex));
      c.ExtendedProperties["PreferredJoinIndexType", pjit] = pjit;
    }
    public void SetKopplung(AggregationStructureComponent ast)
    {
      SetKopplung(ast, Document);
    }
    /// <summary>
    /// Validates the structure table, sets an undo savepoint, then drops the structure's old
    /// RowStateManager entries before adding new ones, so calling it again replaces rather than
    /// duplicates registrations. The structure's Key column is tied to ast.Key() with the fixed
    /// flag set.
    /// </summary>
    public static void SetKopplung(AggregationStructureComponent ast, EMDocument doc)
    {
      EMDataSourceValidation.ValidateTable(ast, doc);

      var refx = ast.Reference as EMDataSourceReference;
      doc.RowStateManager.AddUndoSavepoint();
      doc.RowStateManager.RemoveRegEntries(ast);

      //Registrieren beim RowStateManager
      doc.RowStateManager.AddRegEntry(ast, "Key", ast.Key(), true); //Provider-Keycolumn wird Fixiert.

      // The invariant table is registered only when the reference has one and the base layer
      // resolves to a document component: its from-column is tied to the base layer key and its
      // to-column to the structure key.
      if (refx != null && refx.InvariantDataSource != null)
      {
        var bls = ast.BaseLayer.ToLTComponent(doc);
        if (bls != null)
        {
          EMDataSourceValidation.ValidateTable(refx.InvariantDataSource, doc);

          doc.RowStateManager.RemoveRegEntries(refx.InvariantDataSource);
          doc.RowStateManager.AddRegEntry(refx.InvariantDataSource, refx.InvariantFromColumnName, bls.Key(), true);
          doc.RowStateManager.AddRegEntry(refx.InvariantDataSource, refx.InvariantToColumnName, ast.Key(), true);
        }
      }
    }
    private EMDataSource CreateEMDataSource()
    {
      return CreateEMDataSource(false);
    }
    /// <summary>
    /// Creates a hidden or visible Agg data source, registers it in the document and lets
    /// InitTableUndo suspend its undo when SuspendUndoForNewTables is on.
    /// </summary>
    private EMDataSource CreateEMDataSource(bool bHidden)
    {
      EMDataSource ds = bHidden ? (EMDataSource) new AggEMHiddenDataSource() : 
        (EMDataSource) new AggEMDataSource();
      DocumentHelper.CreateNewDataSource(this.Document, ds, false);
      InitTableUndo(ds);
      return ds;
    }
    /// <summary>
    /// Wraps baseTable in a dependent data source; the dependency binding is created only when
    /// requested and baseTable is an ILTComponent.
    /// </summary>
    private EMDependentDataSource CreateDependentDataSource(object baseTable, bool bInsertDependencyBinding)
    {
      AggDependentDataSource ds = new AggDependentDataSource(baseTable,true);
      DocumentHelper.CreateNewDataSource(this.Document, ds, false);
      if (bInsertDependencyBinding)
        if (baseTable is ILTComponent)
          DataSourceDependencyBinding.CreateDataSourceDependencyBinding(Document, ds, (ILTComponent)baseTable);

      return ds;
    }
    /// <summary>
    /// Returns null when ShouldCreateInvariantDataSource is false; InitReferenceInvariantDataSource
    /// treats that null as a normal outcome in that case. Otherwise it builds an invariant view
    /// over the reference table with wrapped from, to and lock columns.
    /// </summary>
    private EMDependentDataSource CreateInvariantDataSource(DataSource baseTable,bool bInsertDependencyBinding, AggregationStructure ast)
    {
      if (!ShouldCreateInvariantDataSource) return null;

      AggInvariantReferenceDataSource ds = new AggInvariantReferenceDataSource(baseTable, false, ast);
      DocumentHelper.CreateNewDataSource(this.Document, ds, false);
      ds.SyncInnerProperties = false; //Merkantiler Wert - muß erstmal ausgesetzt werden - darf aber anschließend nicht aus sein!

      // With single assignment the invariant table allows neither adding nor removing rows, so
      // assignments there can only be changed, not multiplied.
      ds.SetAllowNew(UseMultiassignment);
      ds.SetAllowRemove(UseMultiassignment);

      // The structure's Reference must be a DataSourceReference, because its from, to and lock
      // column names are read from it below.
      DataSourceReference r = ast.Reference as DataSourceReference;
      //Zeilen-Konvertiertübersicht zwischenspeichern
      ds.Columns.Add(new RowIndexColumn());

      Column colFrom = baseTable.Columns[r.FromColumnName];
      AggInvariantReferenceColumn invColFrom = new AggInvariantReferenceColumn(colFrom);
      ds.Columns.Add(invColFrom);
      EMDataSourceReference.InitInvariantColumn(invColFrom, DefaultInvariantFromColumnName, colFrom, true);
      // The from column is captioned with the base layer's singular entity name and stays
      // read-only if it already was or if the whole invariant table is read-only.
      invColFrom.Caption = ast.BaseLayer.GetEntityName(EntityNameArgs.Singular);
      invColFrom.ReadOnly = invColFrom.ReadOnly || ds.ReadOnly;
      EMDataSourceReference.ApplyReferenceFromConverter(invColFrom);


      // The to column gets the structure's entity name, and its converter depends on the structure
      // type.
      Column colTo = baseTable.Columns[r.ToColumnName];
      AggInvariantReferenceColumn invColTo = new AggInvariantReferenceColumn(colTo);
      ds.Columns.Add(invColTo);
      EMDataSourceReference.InitInvariantColumn(invColTo, DefaultInvariantToColumnName, colTo, true);
      invColTo.Caption = ast.GetEntityName(EntityNameArgs.Singular);
      invColTo.ReadOnly = ds.ReadOnly;
      EMDataSourceReference.ApplyReferenceToConverter(invColTo,ast.StructureType);

      // The lock column is initialized with false where from and to pass true; the assertion
      // checks that its type matches the lock column of the reference table.
      Column colLock = baseTable.Columns[r.LockColumnName];
      AggInvariantReferenceColumn invColLock = new AggInvariantReferenceColumn(colLock);
      ds.Columns.Add(invColLock);
      EMDataSourceReference.InitInvariantColumn(invColLock, DefaultInvariantLockColumnName, colLock, false);
      TraceHelper.Assert(invColLock.DataType == r.DataSource.Columns[r.LockColumnName].DataType);
      invColLock.Caption = Factories_Resources.BestandsschutzSpalteCaption;
      invColLock.ReadOnly = ds.ReadOnly;
      EMDataSourceReference.ApplyLockConverter(invColLock);

      // Runs backwards so removing a column does not shift the indices still to be visited; it
      // drops every visible column except the three wrapped ones.
      for (int i = ds.Columns.Count - 1; i >= 0; i--)
        if (!ds.Columns[i].Hidden && ds.Columns[i] != invColFrom && ds.Columns[i] != invColTo && ds.Columns[i] != invColLock)
           ds.Columns.Remove(ds.Columns[i]);
      
      //Columns.Swap Methode durch Key-IndexOf ist notwendig (diff. zu Value-IndexOf), sollte dahingehend auch in der JoinColumns.Swap ausgenutzt werden.
      if (ds.Columns.IndexOf(invColFrom) > ds.Columns.IndexOf(invColTo)) ds.Columns.Swap(invColFrom, invColTo);
      //Set AutoInc, ReadOnly and Metadata
      foreach (Column c in ds.Columns)
      {
        if (c.HasIdentity && c.InnerColumn != null)
          c.ReadOnly = (bool)c.InnerColumn.ExtendedProperties["UserReadOnly", false];
      }
      SetKeyColumnMetadata(invColFrom);
      SetKeyColumnMetadata(invColTo);

      // The dependency binding links the invariant table to the reference table it wraps, only
      // when requested and a base table exists.
      if (bInsertDependencyBinding && baseTable != null)
        DataSourceDependencyBinding.CreateDataSourceDependencyBinding(Document, ds, baseTable);
      
      return ds;
    }
    /// <summary>
    /// Yields the geocoder only when the external definition uses a LatLonGeocoder with both lat
    /// and lon field names filled; the rest of the class treats null as no external location
    /// columns.
    /// </summary>
    private LatLonGeocoder LocationLatLonGeocoder
    {
      get
      {
        if (this.ExternalPropertyStoreDefinition == null) return null;
        var geo = this.ExternalPropertyStoreDefinition.LocationPositionGeocoder as LatLonGeocoder;
        if (geo == null) return null;
        if (String.IsNullOrEmpty(geo.m_FieldLat)) return null;
        if (String.IsNullOrEmpty(geo.m_FieldLon)) return null;
        return geo;
      }
    }
    /// <summary>
    /// Yields a MapObjectGeocoder only when it has a key field and a layer; otherwise null.
    /// </summary>
    private MapObjectGeocoder LocationMapObjectGeocoder
    {
      get
      {
        if (this.ExternalPropertyStoreDefinition == null) return null;
        var geo = this.ExternalPropertyStoreDefinition.LocationPositionGeocoder as MapObjectGeocoder;
        if (geo == null) return null;
        if (String.IsNullOrEmpty(geo.m_FieldKey)) return null;
        if (geo.Layer == null) return null;
        return geo;
      }
    }
    /// <summary>
    /// Yields an AdressGeocoder only when it has geocode settings; each access rereads the
    /// definition, so a geocoder replaced later is seen at once.
    /// </summary>
    private AdressGeocoder AdressGeocoder
    {
      get
      {
        if (this.ExternalPropertyStoreDefinition == null) return null;
        var geo = this.ExternalPropertyStoreDefinition.LocationPositionGeocoder as AdressGeocoder;
        if (geo == null || geo.GeocodeSettings == null) return null;
        return geo;
      }
    }

    /// <summary>
    /// A base layer that is not a logical layer is stored as is. A point-structure layer is
    /// replaced by its PointStructure and an AggregationBaseLayer by its Structure. Any other
    /// logical layer is cloned, so the caller's layer keeps its mask and state.
    /// </summary>
    public void InitBaseLayer(AggregationStructureComponent ast)
    {
      ILogicalLayer log = BaseLayer as ILogicalLayer;
      if (log==null) { ast.BaseLayer = BaseLayer; return; }

      var layer = log as BriveVik.Maps.Aggregation.Layer.PointStructures.PointStructureLogicalLayer;
      if (layer != null) { ast.BaseLayer = layer.PointStructure; return; }

      var elayer = log as BriveVik.Maps.Aggregation.Layer.AggregationBaseLayer;
      if (elayer != null) { ast.BaseLayer = elayer.Structure; return; }
            
      //Clone and remove somethings:
      log = log.Clone() as ILogicalLayer;
      // The clone loses its mask and is reset when it supports this, so the stored layer does not
      // carry the caller's filtering.
      log.Mask = null;
      var log_r = log as IResetable; if (log_r != null && log_r.CanReset()) log_r.Reset();
      //
      BaseLayerHolderComponent c = BaseLayerHolderComponent.Find(Document.AggregationStructureManager.Items, log);
      if (c == null)
      {
        c = new BaseLayerHolderComponent(log);
        Document.AggregationStructureManager.Items.Add(c);
      }
      ast.BaseLayer = c.LogicalLayer;
    }

    #region Properties:ExternalPropertyStoreDefinition
    /// <summary>
    /// Wenn nicht null, dann gibt es eine externe Datenherkunft, woher die PropertyStore-Informationen kommen.
    /// Dabei stehen die Spaltennamen für die wichtigsten VErweisspalten bereit.
    /// Ist einer davon null, fehlt die entsprechende Information.
    /// </summary>
    public ExternalPropertyStoreDef ExternalPropertyStoreDefinition
    {
      get { return m_externalPropertyStoreDefinition; }
      // A non-null definition must have an external data source and a key column, else
      // ArgumentException; null is accepted and clears it, which switches the Init methods to
      // their local-table paths.
      set
      {
        if (value != null)
        {
          if (value.ExternalDataSource == null || String.IsNullOrEmpty(value.ExternalKeyColumn))
            throw new ArgumentException("ExternalPropertyStoreDef ist nicht korrekt initialisiert.");
        }

        m_externalPropertyStoreDefinition = value;
      }
    }
    #endregion

    /// <summary>
    /// Only checks the document and returns an empty component; base layer, property store and
    /// reference are added by the Init methods.
    /// </summary>
    public virtual AggregationStructure Create()
    {
      if (Document == null) throw new Exception("Kein Document gesetzt."); //Dürfte extrem selten sein.

      AggregationStructureComponent ast = new AggregationStructureComponent();
      return ast;
    }

    /// <summary>
    /// The control UI is added to the document's manager before Bind is called, and it finds its
    /// structure by name.
    /// </summary>
    public void CreateControlUI(AggregationStructureComponent struktur)
    {
      EMAggregationStructureComponentControlUI a = new EMAggregationStructureComponentControlUI();
      a.Document = Document;
      a.ControlName = struktur.Name;
      Document.ControlUIManager.ControlUIs.Add(a);
      a.Bind();
    }
    /// <summary>
    /// Gibt an, ob neu erstellte Tabellen, solange nicht 
    /// die Änderungen vollendet sind, ungesichert bleiben.
    /// </summary>
    public bool SuspendUndoForNewTables { get; set; }
    /// <summary>
    /// Erlaubt wieder Undos
    /// </summary>
    public void StartDataTableUndos()
    {
      // Resumes undo on each collected table and then clears the list, so a second call does
      // nothing.
      foreach (var ds in m_dsWithSuspendedUndo)
      {
        ds.ResumeGenerateUndo();
      }
      m_dsWithSuspendedUndo.Clear();
    }
    /// <summary>
    /// Prüft, ob nötig, ob nicht aktivierte Undos erst nicht aktiviert werden sollen 
    /// </summary>
    private void InitTableUndo(EMDataSource ds)
    {
      // Acts only when SuspendUndoForNewTables is on; null is ignored because callers pass results
      // of an as-cast to EMDataSource.
      if (!this.SuspendUndoForNewTables) return;
      if (ds == null) return;
      ds.SuspendGenerateUndo();
      this.m_dsWithSuspendedUndo.Add(ds);
    }

    /// <summary>
    /// Gibt an, ob eine Spalte der externen Tabelle in den Wrapper übernommen wird.
    /// </summary>
    private bool InitPropertyStoreWrapper_UseSrceColumn(string n)
    {
      // Chooses the external columns the wrapper keeps: the key, name, fill and weight columns of
      // the definition, any column named _Loc_Lat or _Loc_Lon, the geocoder lat/lon or key fields,
      // and columns used by address settings. With key "Code" and name "Label", a column "Notes"
      // is dropped unless a geocoder uses it.
      if (ExternalPropertyStoreDefinition == null) return false;

      if (n == ExternalPropertyStoreDefinition.ExternalKeyColumn) return true;
      if (n == ExternalPropertyStoreDefinition.ExternalNameColumn) return true;
      if (n == ExternalPropertyStoreDefinition.ExternalFillColumn) return true;
      if (n == ExternalPropertyStoreDefinition.ExternalWeightColumn) return true;
      if (n == LocLatColumnName) return true;
      if (n == LocLonColumnName) return true;
      if (this.LocationLatLonGeocoder != null && n == LocationLatLonGeocoder.m_FieldLat) return true;
      if (this.LocationLatLonGeocoder != null && n == LocationLatLonGeocoder.m_FieldLon) return true;
      if (this.LocationMapObjectGeocoder!=null && n == LocationMapObjectGeocoder.m_FieldKey) return true;
      if (AdressGeocoder?.GeocodeSettings != null && AdressGeocoder.GeocodeSettings.UsesColumn(n)) return true;
      return false;
    }
    /// <summary>
    /// Gibt an, ob die Spalte die Eindeutigkeit der Zeilen im Wrapper bestimmt.
    /// </summary>
    private bool InitPropertyStoreWrapper_DistinctColumns(string n)
    {
      // Rows are distinct by the external key alone; the same predicate is passed to Create for
      // both distinct-column arguments.
      return n == ExternalPropertyStoreDefinition.ExternalKeyColumn;
    }

    /// <summary>
    /// Wraps the external table in a distinct-by-key wrapper, adds it to the document and builds a
    /// provider that reads the external column names directly. Unlike the copy path it has no
    /// lock-state column and leaves AutoSynchronizeReference off.
    /// </summary>
    public void InitPropertyStoreWrapper(AggregationStructureComponent ast)
    {
      if (ExternalPropertyStoreDefinition == null) throw new InvalidOperationException("ExternalPropertyStoreDefinition==null");

      var datasrc = this.ExternalPropertyStoreDefinition.ExternalDataSource;

      //Übersetze Adress-Geocoding in LatLon geocoding...
      if (this.AdressGeocoder != null)
      {
        // The converted geocoder replaces the definition's one; because the geocoder properties
        // reread the definition, the checks below see the converted geocoder.
        this.ExternalPropertyStoreDefinition.LocationPositionGeocoder = GeocoderConversion.ConvertToLatLonGeocoder(Document, datasrc, this.AdressGeocoder, GeocoderConversionModes.CreateAllColumns);
      }

      //CloneWrapper

      LinkedDistinctDataSourceWrapper dswrapper = LinkedDistinctDataSourceWrapper.Create(
        datasrc, this.InitPropertyStoreWrapper_UseSrceColumn,
        this.InitPropertyStoreWrapper_DistinctColumns, this.InitPropertyStoreWrapper_DistinctColumns);
      // The dependency binding ties the wrapper to its source table so changes there reach the
      // wrapper.
      DataSourceDependencyBinding.CreateDataSourceDependencyBinding(Document, dswrapper, datasrc);

      dswrapper.Caption = ast.Caption + " (Rohdaten = Wrapper für " + datasrc.Caption + ")";

      Document.DataManager.DataSources.Add(dswrapper);
      // The wrapper takes over the source's DataManager when the source exposes one.
      if (datasrc is IDataManagerProperty && dswrapper != null)
        ((IDataManagerPropertyEx)dswrapper).DataManager = ((IDataManagerProperty)datasrc).DataManager;

      DataSourceBasedDistrictDataProvider pdp = null;
      // Only the Distrikte structure type gets a location provider with lat/lon columns; every
      // other type uses the plain district provider.
      bool geo = (ast.StructureType == AggregationStructure.AggregationStructureTypes.Distrikte);
      if (!geo)
      {
        pdp = new EMDataSourceBasedDistrictDataProvider();
      }
      else
      {
        pdp = new EMDataSourceBasedDistrictLocationDataProvider();
      }
      pdp.DataSource = dswrapper;
      //Die Spalten wurden bereits gesetzt...
      pdp.KeyColumnName = this.ExternalPropertyStoreDefinition.ExternalKeyColumn;
      pdp.NameColumnName = this.ExternalPropertyStoreDefinition.ExternalNameColumn;
      pdp.FillColumnName = this.ExternalPropertyStoreDefinition.ExternalFillColumn;
      pdp.WeightColumnName = this.ExternalPropertyStoreDefinition.ExternalWeightColumn;
      pdp.LockStatesColumnName = null;
      // Only for GeoLevels does the provider behave as if a DBNull entry always exists.
      pdp.SimulateDBNullExistsAlways = (ast.StructureType == AggregationStructure.AggregationStructureTypes.GeoLevels);

      if (pdp is EMDataSourceBasedDistrictLocationDataProvider)
      {
        var pdp2 = pdp as EMDataSourceBasedDistrictLocationDataProvider;
        // Location providers built on an address geocoder throw NotSupportedException. A
        // map-object geocoder gets appended lat/lon columns with bindings, a lat/lon geocoder
        // lends its own fields, and otherwise the fixed _Loc names are used.
        if (this.AdressGeocoder != null) throw new NotSupportedException("0273857936: Die Erstellung von verknüpften Distriktstandorten auf Adressen wird nicht unterstützt.");
        else if (this.LocationMapObjectGeocoder != null)
        {
          var latlonCols = GeocoderHelper.AppendGeocoderBasedLatLonColumns(dswrapper, this.LocationMapObjectGeocoder);
          GeocoderHelper.InsertBindingsForGeocoderBasedLatLonColumns(Document, dswrapper, latlonCols);
          pdp2.LatColumnName = latlonCols.LatColumnName;
          pdp2.LonColumnName = latlonCols.LonColumnName;
        }
        else if (this.LocationLatLonGeocoder != null)
        {
          pdp2.LatColumnName = LocationLatLonGeocoder.m_FieldLat;
          pdp2.LonColumnName = LocationLatLonGeocoder.m_FieldLon;
        }
        else
        {
          pdp2.LatColumnName = LocLatColumnName;
          pdp2.LonColumnName = LocLonColumnName;
        }

        // The wrapper keeps external column names, so a fill column is hidden here only if the
        // external table has one named _Fill.
        var c = dswrapper.Columns[FillColumnName];
        if (c != null)
        {
          c.Hidden = true;
          c.Visible = false;
        }
      }

      ast.AutoSynchronizeReference = false;
      ast.DistrictPropertyStore = pdp;
      // The key metadata goes onto the wrapper's copy of the external key column, which the
      // provider uses as its key.
      SetKeyColumnMetadata(dswrapper.Columns[pdp.KeyColumnName]);
    }
    /// <summary>
    /// Does nothing when the structure already has a property store. Only the CreateWrapper mode
    /// takes the wrapper path; no definition counts as DirectUse and, like every other mode, builds
    /// a local table.
    /// </summary>
    public void InitPropertyStore(AggregationStructureComponent ast)
    {
      if (Document == null) throw new InvalidOperationException("Document == null");

      if (ast.DistrictPropertyStore != null) return;

      var selops = this.ExternalPropertyStoreDefinition == null ? CreateSelectedPropertyStoreCopyOps.DirectUse : 
          this.ExternalPropertyStoreDefinition.ExternalPropertyStoreAccessMode;

      if (selops != CreateSelectedPropertyStoreCopyOps.CreateWrapper)
      {
        this.InitPropertyStoreCopy(ast);
        return;
      }

      this.InitPropertyStoreWrapper(ast);
    }
    public void InitPropertyStoreCopy(AggregationStructureComponent ast)
    {
      // Builds the local raw-data table: a unique string key, name, fill and weight columns, a
      // lock-state column and, for Distrikte, float lat/lon columns. External values are either
      // copied in (CreateCopy) or shown through lookup columns keyed on _Key.
      DataTable t = new DataTable();
      // A new DataTable is case-insensitive, so under the unique constraint keys "a" and "A" count
      // as the same key.
      TraceHelper.Assert(!t.CaseSensitive);

      //Haupt-Property Store dt-Definition
      DataColumn key = t.Columns.Add();
      key.ColumnName = KeyColumnName;
      key.Caption = ColumnCaptureService.GetColumnCaption(ColumnCaptureService.ColumnMeaning.Key, ast.StructureType);
      key.DataType = typeof(string);
      key.Unique = true;
      key.AllowDBNull = true; //true, sonst Problem bei dataGridViewComboBoxColumn -> Convert. Null-Wert 0000

      List<CopyColumnPair> colCopies = new List<CopyColumnPair>();

      bool geo = (ast.StructureType == AggregationStructure.AggregationStructureTypes.Distrikte);
      // Each external flag needs a definition with a non-empty column name; external location
      // depends only on a usable lat/lon geocoder.
      bool useExternalName = (ExternalPropertyStoreDefinition != null) && !String.IsNullOrEmpty(this.ExternalPropertyStoreDefinition.ExternalNameColumn);
      bool useExternalFill = (ExternalPropertyStoreDefinition != null) && !String.IsNullOrEmpty(this.ExternalPropertyStoreDefinition.ExternalFillColumn);
      bool useExternalWeight = (ExternalPropertyStoreDefinition != null) && !String.IsNullOrEmpty(this.ExternalPropertyStoreDefinition.ExternalWeightColumn);
      bool useExternalLocation = (this.LocationLatLonGeocoder != null);
      var selops = this.ExternalPropertyStoreDefinition == null ? CreateSelectedPropertyStoreCopyOps.DirectUse : 
        this.ExternalPropertyStoreDefinition.ExternalPropertyStoreAccessMode;

      if (this.ExternalPropertyStoreDefinition != null)
      {
        // Whenever a definition exists, the external key is copied into _Key with nulls refused,
        // so the copy list is non-empty exactly when a definition is set. The external key column
        // is also registered against the structure key.
        var pKeyCopy = new CopyColumnPair(this.ExternalPropertyStoreDefinition.ExternalKeyColumn, KeyColumnName, true);
        pKeyCopy.DstColumnAllowNull = false;
        colCopies.Add(pKeyCopy);

        Document.RowStateManager.AddRegEntry(this.ExternalPropertyStoreDefinition.ExternalDataSource, this.ExternalPropertyStoreDefinition.ExternalKeyColumn, ast.Key(), false);
      }

      // A local column is created unless the value comes from outside without copying; a copy pair
      // is added only in CreateCopy. Without an external name: a column and no copy. External with
      // CreateCopy: a column and a copy. External otherwise: no column, and a lookup column is
      // added later.
      if (!useExternalName || selops == CreateSelectedPropertyStoreCopyOps.CreateCopy)
      {
        DataColumn name = t.Columns.Add();
        name.ColumnName = NameColumnName;
        name.Caption = ColumnCaptureService.GetColumnCaption(ColumnCaptureService.ColumnMeaning.Name, ast.StructureType);
        name.DataType = typeof(string);
      }
      if (useExternalName && selops == CreateSelectedPropertyStoreCopyOps.CreateCopy) colCopies.Add(new CopyColumnPair(this.ExternalPropertyStoreDefinition.ExternalNameColumn, NameColumnName));
      if (!useExternalFill || selops == CreateSelectedPropertyStoreCopyOps.CreateCopy)
      {
        DataColumn fill = t.Columns.Add();
        fill.ColumnName = FillColumnName;
        fill.Caption = ColumnCaptureService.GetColumnCaption(ColumnCaptureService.ColumnMeaning.Color, ast.StructureType);
        fill.DataType = typeof(string);
      }
      if (useExternalFill && selops == CreateSelectedPropertyStoreCopyOps.CreateCopy) colCopies.Add(new CopyColumnPair(this.ExternalPropertyStoreDefinition.ExternalFillColumn, FillColumnName));
      if (!useExternalWeight || selops == CreateSelectedPropertyStoreCopyOps.CreateCopy)
      {
        DataColumn weight = t.Columns.Add();
        weight.ColumnName = WeightColumnName;
        weight.Caption = ColumnCaptureService.GetColumnCaption(ColumnCaptureService.ColumnMeaning.Weight, ast.StructureType);
        // The weight default comes from the structure's default aggregate weight, stored as
        // double.
        weight.DefaultValue = (double)AggregationStructure.GetDefaultAggregateWeight();
        weight.DataType = typeof(double);
      }
      if (useExternalWeight && selops == CreateSelectedPropertyStoreCopyOps.CreateCopy) colCopies.Add(new CopyColumnPair(this.ExternalPropertyStoreDefinition.ExternalWeightColumn, WeightColumnName));

      //LockStates wegen Identität
      DataColumn c = t.Columns.Add();
      c.DataType = typeof(ushort);
      c.ColumnName = EMAggregationStructureFactory.LockStateColumnName;
      c.Caption = ColumnCaptureService.GetColumnCaption(ColumnCaptureService.ColumnMeaning.DistrictLock, ast.StructureType);
      c.DefaultValue = ((UshortConvertible)DistrictLockStates.NewAllowAll()).ToUshort();
      c.AllowDBNull = false;

      if (geo)
      {
        //Location
        if (!useExternalLocation || selops == CreateSelectedPropertyStoreCopyOps.CreateCopy)
        {
          DataColumn cLat = t.Columns.Add();
          cLat.ColumnName = EMAggregationStructureFactory.LocLatColumnName;
          cLat.Caption = ColumnCaptureService.GetColumnCaption(ColumnCaptureService.ColumnMeaning.Loc_Lat, ast.StructureType);
          cLat.DataType = typeof(float);

          DataColumn cLon = t.Columns.Add();
          cLon.ColumnName = EMAggregationStructureFactory.LocLonColumnName;
          cLon.Caption = ColumnCaptureService.GetColumnCaption(ColumnCaptureService.ColumnMeaning.Loc_Lon, ast.StructureType);
          cLon.DataType = typeof(float);
        }
        if (useExternalLocation && selops == CreateSelectedPropertyStoreCopyOps.CreateCopy)
        {
          // Lat and lon are copied from the geocoder fields through conversions that extract the
          // latitude and longitude parts of each source value.
          var pCopyLat = 
            new CopyColumnPair(LocationLatLonGeocoder.m_FieldLat, EMAggregationStructureFactory.LocLatColumnName, false);
          pCopyLat.ValueConversion = new ValueConversion(LatLngHelper.ExtractLat);
          colCopies.Add(pCopyLat);
          var pCopyLon = 
            new CopyColumnPair(LocationLatLonGeocoder.m_FieldLon, EMAggregationStructureFactory.LocLonColumnName, false);
          pCopyLon.ValueConversion = new ValueConversion(LatLngHelper.ExtractLng);
          colCopies.Add(pCopyLon);
        }
      }

      //Constraints und weitere Spalten anlegen
      DataTableHelpers.CheckDataTableColumns(t);

      //Source Table................
      EMDataSource ds = CreateEMDataSource(true);
      // Hidden raw-data source that persists its own data; it wraps the DataTable, generates its
      // columns from it and stays writable.
      ds.PersistData = true;
      ds.SetInnerDataSource(t);
      ds.AutoGenerateColumns();
      ds.Caption = ast.Caption + " (Rohdaten)"; 
      ds.ReadOnly = false;
      //Nach dem SetSource muß der Key unique sein
      ds.Columns[KeyColumnName].ExtendedProperties["Unique", true] = true;


      //Add further info columns
      if (useExternalName && selops != CreateSelectedPropertyStoreCopyOps.CreateCopy)
      {
        // Instead of a local column, a lookup column shows the external value found by matching
        // _Key against the external key, taking the tightest aggregate and looking up DBNull keys
        // without error marks. It is editable only in DirectUse mode.
        string cap = ColumnCaptureService.GetColumnCaption(ColumnCaptureService.ColumnMeaning.Name, ast.StructureType);
        var rc = new AggregateMetadataReferenceColumn(cap, AggregateMetadataReferenceColumn.MetadataTypes.Name);
        rc.ReadOnly = !(selops == (CreateSelectedPropertyStoreCopyOps.DirectUse));
        rc.Name = EMAggregationStructureFactory.NameColumnName;
        rc.LocalKeyColumnName = EMAggregationStructureFactory.KeyColumnName;
        rc.ForeignTableName = ExternalPropertyStoreDefinition.ExternalDataSource.Name;
        rc.ForeignKeyColumnName = ExternalPropertyStoreDefinition.ExternalKeyColumn;
        rc.ForeignValueColumnName = ExternalPropertyStoreDefinition.ExternalNameColumn;
        rc.AggregationMode = AggregationMode.Tightest;
        rc.LookupDBNull = true;//Referenzen müssen auf DBNull stehen
        rc.SetErrorIfMismatch = false;
        ds.Columns.Add(rc);
      }
      if (useExternalFill && selops != CreateSelectedPropertyStoreCopyOps.CreateCopy)
      {
        // Same lookup pattern for the fill value, under the _Fill name so the provider below finds
        // it.
        string cap = ColumnCaptureService.GetColumnCaption(ColumnCaptureService.ColumnMeaning.Color, ast.StructureType);
        var rc = new AggregateMetadataReferenceColumn(cap, AggregateMetadataReferenceColumn.MetadataTypes.Farbe);
        rc.ReadOnly = !(selops == (CreateSelectedPropertyStoreCopyOps.DirectUse));
        rc.Name = EMAggregationStructureFactory.FillColumnName;
        rc.LocalKeyColumnName = EMAggregationStructureFactory.KeyColumnName;
        rc.ForeignTableName = ExternalPropertyStoreDefinition.ExternalDataSource.Name;
        rc.ForeignKeyColumnName = ExternalPropertyStoreDefinition.ExternalKeyColumn;
        rc.ForeignValueColumnName = ExternalPropertyStoreDefinition.ExternalFillColumn;
        rc.AggregationMode = AggregationMode.Tightest;
        rc.LookupDBNull = true;//Referenzen müssen auf DBNull stehen
        rc.SetErrorIfMismatch = false;
        ds.Columns.Add(rc);
      }
      if (useExternalWeight && selops != CreateSelectedPropertyStoreCopyOps.CreateCopy)
      {
        // Same lookup pattern for the weight, under the _Weight name.
        string cap = ColumnCaptureService.GetColumnCaption(ColumnCaptureService.ColumnMeaning.Weight, ast.StructureType);
        var rc = new AggregateMetadataReferenceColumn(cap, AggregateMetadataReferenceColumn.MetadataTypes.Gewichtung);
        rc.ReadOnly = !(selops == (CreateSelectedPropertyStoreCopyOps.DirectUse));
        rc.Name = EMAggregationStructureFactory.WeightColumnName;
        rc.LocalKeyColumnName = EMAggregationStructureFactory.KeyColumnName;
        rc.ForeignTableName = ExternalPropertyStoreDefinition.ExternalDataSource.Name;
        rc.ForeignKeyColumnName = ExternalPropertyStoreDefinition.ExternalKeyColumn;
        rc.ForeignValueColumnName = ExternalPropertyStoreDefinition.ExternalWeightColumn;
        rc.AggregationMode = AggregationMode.Tightest;
        rc.LookupDBNull = true;//Referenzen müssen auf DBNull stehen
        rc.SetErrorIfMismatch = false;
        ds.Columns.Add(rc);
      }
      if (useExternalLocation && selops != CreateSelectedPropertyStoreCopyOps.CreateCopy)
      {
        //Location
        {
          // Latitude and longitude get one lookup column each, both of the LocLatLon metadata
          // type, reading the geocoder's lat and lon fields.
          string cap = ColumnCaptureService.GetColumnCaption(ColumnCaptureService.ColumnMeaning.Loc_Lat, ast.StructureType);
          var rc = new AggregateMetadataReferenceColumn(cap, AggregateMetadataReferenceColumn.MetadataTypes.LocLatLon);
          rc.ReadOnly = !(selops == (CreateSelectedPropertyStoreCopyOps.DirectUse));
          rc.Name = EMAggregationStructureFactory.LocLatColumnName;
          rc.LocalKeyColumnName = EMAggregationStructureFactory.KeyColumnName;
          rc.ForeignTableName = ExternalPropertyStoreDefinition.ExternalDataSource.Name;
          rc.ForeignKeyColumnName = ExternalPropertyStoreDefinition.ExternalKeyColumn;
          rc.ForeignValueColumnName = LocationLatLonGeocoder.m_FieldLat;
          rc.AggregationMode = AggregationMode.Tightest;
          rc.LookupDBNull = true;//Referenzen müssen auf DBNull stehen
          rc.SetErrorIfMismatch = false;
          ds.Columns.Add(rc);
        }
        {
          string cap = ColumnCaptureService.GetColumnCaption(ColumnCaptureService.ColumnMeaning.Loc_Lon, ast.StructureType);
          var rc = new AggregateMetadataReferenceColumn(cap, AggregateMetadataReferenceColumn.MetadataTypes.LocLatLon);
          rc.ReadOnly = !(selops == (CreateSelectedPropertyStoreCopyOps.DirectUse));
          rc.Name = EMAggregationStructureFactory.LocLonColumnName;
          rc.LocalKeyColumnName = EMAggregationStructureFactory.KeyColumnName;
          rc.ForeignTableName = ExternalPropertyStoreDefinition.ExternalDataSource.Name;
          rc.ForeignKeyColumnName = ExternalPropertyStoreDefinition.ExternalKeyColumn;
          rc.ForeignValueColumnName = LocationLatLonGeocoder.m_FieldLon;
          rc.AggregationMode = AggregationMode.Tightest;
          rc.LookupDBNull = true;//Referenzen müssen auf DBNull stehen
          rc.SetErrorIfMismatch = false;
          ds.Columns.Add(rc);
        }
      }

      // Copies metadata from the external table for the collected pairs; this runs only when a
      // definition is set, since only then is the list non-empty.
      if (colCopies.Count > 0)
      {
        DataTableHelpers.CopyMetaData(ds, ExternalPropertyStoreDefinition.ExternalDataSource, colCopies);
      }

      // Lat/lon are computed into the local _Loc columns by matching _Key to the external key:
      // through the map-object layer for a map-object geocoder, and by geocoding addresses with a
      // status message for an address geocoder.
      if (this.LocationMapObjectGeocoder != null)
      {
        GeocoderHelper.GeocodeKeysToLatLon(ds, this.ExternalPropertyStoreDefinition.ExternalDataSource, LocationMapObjectGeocoder, KeyColumnName, this.ExternalPropertyStoreDefinition.ExternalKeyColumn, LocLatColumnName, LocLonColumnName);
      }
      if (this.AdressGeocoder != null)
      {
        GeocoderHelper.GeocodeAdressesToLatLon(this.Document, AggregationPluginResources.StatusCalculatingLocationPositions, ds, this.ExternalPropertyStoreDefinition.ExternalDataSource, AdressGeocoder, KeyColumnName, this.ExternalPropertyStoreDefinition.ExternalKeyColumn, LocLatColumnName, LocLonColumnName);
      }

      //DataSourceBasedDistrictMetadataProvider new...
      DataSourceBasedDistrictDataProvider pdp = null;
      // Unlike the wrapper, this provider always uses the fixed local column names, including the
      // lock-state column.
      if (!geo)
      {
        pdp = new EMDataSourceBasedDistrictDataProvider();
      }
      else
      {
        pdp = new EMDataSourceBasedDistrictLocationDataProvider();
      }
      pdp.DataSource = ds;
      pdp.KeyColumnName = EMAggregationStructureFactory.KeyColumnName;
      pdp.NameColumnName = EMAggregationStructureFactory.NameColumnName;
      pdp.FillColumnName = EMAggregationStructureFactory.FillColumnName;
      pdp.WeightColumnName = EMAggregationStructureFactory.WeightColumnName;
      pdp.LockStatesColumnName = EMAggregationStructureFactory.LockStateColumnName;
      pdp.SimulateDBNullExistsAlways = false;

      // Location providers hide the local fill column, which exists in the raw table in every
      // case.
      EMDataSourceBasedDistrictLocationDataProvider pdpx = pdp as EMDataSourceBasedDistrictLocationDataProvider;
      if (pdpx != null)
      {
        pdpx.LatColumnName = EMAggregationStructureFactory.LocLatColumnName;
        pdpx.LonColumnName = EMAggregationStructureFactory.LocLonColumnName;

        ds.Columns[EMAggregationStructureFactory.FillColumnName].Hidden = true;
        ds.Columns[EMAggregationStructureFactory.FillColumnName].Visible = false;
      }

      // The local table is kept in sync with the reference, unlike the wrapper variant.
      ast.AutoSynchronizeReference = true;
      ast.DistrictPropertyStore = pdp;
      if (colCopies.Count > 0)
      {
        // Runs as one complex action, so the reset values for names, fills and weights not taken
        // from outside are grouped together.
        using (ComplexActionAutoWrapper cwp = new ComplexActionAutoWrapper(Document))
        {
          //Copmabilität mit unveränderten externen Namen...
          if (!useExternalFill)
            ast.ResetFills();
          if (!useExternalName)
            ast.ResetNames();
          if (!useExternalWeight)
            ast.ResetWeights();
        }
      }
      // Key metadata first, then the key schema, which may take a number converter from the
      // external tables.
      SetKeyColumnMetadata(ds.Columns[pdp.KeyColumnName]);
      InitKeySchema(pdp);
    }


    /// <summary>
    /// Throws on null. Returns false for hierarchical keys, when the property store cannot change
    /// its key schema, or when the reference is not writable; only then is a key schema left in
    /// place.
    /// </summary>
    public static bool IsKeySchemaAllowed(EMAggregationStructureComponent ast)
    {
      if (ast == null) throw new ArgumentNullException();
      if (ast.IsKeyHierarchisch) return false;
      if (ast.DistrictPropertyStore == null || !ast.DistrictPropertyStore.CanModify(DistrictMetadataCategories.KeySchema)) return false;
      var x = ast.Reference as IWritableReference;
      if (x == null || !x.CanModifyReference) return false;
      return true;
    }
    /// <summary>
    /// Removes the key schema from a data-source-based provider when IsKeySchemaAllowed says no;
    /// allowed or other providers are left untouched.
    /// </summary>
    public static void CorrectKeySchema(EMAggregationStructureComponent ast)
    {
      if (IsKeySchemaAllowed(ast)) return;
      var dp = ast.DistrictPropertyStore as DataSourceBasedDistrictDataProvider;
      if (dp != null) dp.KeySchema = null;
    }
    /// <summary>
    /// Skipped with hierarchies. Uses the EMNummerFormatSetting of the external key column, else
    /// that of the external reference's to-column if it exists, and gives the provider a cloned
    /// copy so later changes to the external column do not leak in.
    /// </summary>
    private void InitKeySchema(DataSourceBasedDistrictDataProvider provider)
    {
      //Im Zuge einführung der Hierarchischen Keytyps - hier informationelle Keyschemata nicht verwenden.
      if (this.UseHierarchie) return;

      EMNummerFormatSetting conv = 
        this.ExternalPropertyStoreDefinition == null ? null : this.ExternalPropertyStoreDefinition.ExternalDataSource.Columns[this.ExternalPropertyStoreDefinition.ExternalKeyColumn].TypeConverter as EMNummerFormatSetting;
      conv = conv != null ? conv :
        this.ExternalReferenceDefinition == null || !this.ExternalReferenceDefinition.ExternalDataSource.Columns.Contains(this.ExternalReferenceDefinition.ExternalRefToColumn) ? null : this.ExternalReferenceDefinition.ExternalDataSource.Columns[this.ExternalReferenceDefinition.ExternalRefToColumn].TypeConverter as EMNummerFormatSetting;
      if (conv != null)
      {
        TypeConverterKeySchema kein = new TypeConverterKeySchema();
        kein.KeySchemaConverter = (TypeConverter)conv.Clone();
        provider.KeySchema = kein;
      }
    }
    
    /// <summary>Erstellt eine lesbare Bezeichnung für die Zuordnung zwischen Basislayer und der Aggregationsstruktur.</summary>
    public static string GetReferenceCaption(AggregationStructure ast)
    {
      // Uses the localized raw-data word in brackets as suffix.
      return GetReferenceCaption(ast, String.Format("({0})", Factories_Resources.Rohdaten));
    }
    /// <summary>Erstellt eine lesbare Bezeichnung für die Zuordnung zwischen einem Basislayer und der Aggregationsstruktur.</summary>
    public static string GetReferenceCaption(AggregationStructure ast, IGeographicStructure baseLayer, string zusatz)
    {
      // Gives "base -> structure suffix": base "Towns", structure "Areas", suffix "(Raw)" yields
      // "Towns -> Areas (Raw)"; a null or empty suffix adds nothing, not even a space.
      ILogicalLayer asBaseLayer = ast.BaseLayer as ILogicalLayer;
      string sZusatz = String.Empty;
      if (!(String.IsNullOrEmpty(zusatz))) sZusatz = " " + zusatz;
      return String.Format("{0} -> {1}{2}", baseLayer.GetDisplayCaption(), ast.GetDisplayCaption(), sZusatz);
    }
    /// <summary>Wie <see cref="GetReferenceCaption(AggregationStructure)"/>, aber mit dem angegebenen Basislayer.</summary>
    public static string GetReferenceCaption(AggregationStructure ast, IGeographicStructure baseLayer)
    {
      return GetReferenceCaption(ast, baseLayer, String.Format("({0})", Factories_Resources.Rohdaten));
    }
    /// <summary>Erstellt eine lesbare Bezeichnung für die Zuordnung zwischen Basislayer und der Aggregationsstruktur.</summary>
    public static string GetReferenceCaption(AggregationStructure ast, string zusatz)
    {
      return GetReferenceCaption(ast, ast.BaseLayer, zusatz);
    }

    /// <summary>
    /// Acts only on an EMDataSourceReference without an invariant table. A null result throws when
    /// creation is enabled and is accepted silently otherwise; on success the caption and the three
    /// default column names are set.
    /// </summary>
    private void InitReferenceInvariantDataSource(AggregationStructureComponent ast)
    {
      EMDataSourceReference r = ast.Reference as EMDataSourceReference;
      if (r == null || r.InvariantDataSource != null) return;
      r.InvariantDataSource = this.CreateInvariantDataSource(r.DataSource, true, ast);
      if (r.InvariantDataSource == null)
      { 
        if(this.ShouldCreateInvariantDataSource) 
          throw new Exception("Das Anlegen der invarianten Zuordnungstabelle ist fehlgeschlagen.");
        else
          return;
      }
      // The null suffix gives the plain "base -> structure" caption.
      r.InvariantDataSource.Caption = GetReferenceCaption(ast, (string)null);
      r.InvariantFromColumnName = DefaultInvariantFromColumnName;
      r.InvariantToColumnName = DefaultInvariantToColumnName;
      r.InvariantLockColumnName = DefaultInvariantLockColumnName;
    }
    /// <summary>Wenn überhaupt möglich, wird das Platzieren der Zuordnung für den Fall der Hierarchie in die Basislayertabelle 
    ///          platziert. true, wenn die initiierung erfolgreich stattgefunden hat.</summary>
    private bool InitIntegratedReference(AggregationStructureComponent ast)
    {
      if (Document == null) throw new InvalidOperationException("Document == null");
      if (ast.Reference != null) return false;
      if (UseMultiassignment) return false;

      AggregationStructure bl = ast.BaseLayer as AggregationStructure;
      if (bl == null) return false;

      DataSourceBasedDistrictDataProvider dp = bl.DistrictPropertyStore as DataSourceBasedDistrictDataProvider;
      if (dp == null || dp.DataSource == null || !dp.DataSource.AllowEdit) return false;

      DataTable t = dp.DataSource.InnerDataSource as DataTable;
      if (t == null) return false;

      // Adding a column to the inner DataTable shows up in the wrapping source only with
      // SyncInnerProperties on; it is asserted and then set.
      TraceHelper.Assert(dp.DataSource.SyncInnerProperties);//Sonst erfolgt keine Änderung der Ableitungstabelle
      dp.DataSource.SyncInnerProperties = true;

      //Prüfe die Spaltendefinition, und erstelle sie ggf
      DataColumn c = new DataColumn(String.Format("GehoertZu_{0}", ast.Name), typeof(string));
      c.Caption = String.Format(Factories_Resources.Fmt_GehoertZuX, ast.Caption);
      if (!t.Columns.Contains(c.ColumnName)) t.Columns.Add(c);
      TraceHelper.Assert(dp.DataSource.Columns.Contains(c.ColumnName));

      //Erstelle Zuordnungsobjekt
      DataSourceReference r = new EMDataSourceReference();
      r.FromColumnName = dp.KeyColumnName;
      r.ToColumnName = c.ColumnName; //An den konvertierten uebergeordneten Layer.
      r.DataSource = dp.DataSource;
      r.UseMultiAssignment = false;
      r.AllowEditFromValues = true;
      this.AppendLockColumn(r);

      ast.Reference = r;
      SetKeyColumnMetadata(r.DataSource.Columns[r.FromColumnName]);
      SetKeyColumnMetadata(r.DataSource.Columns[r.ToColumnName]);

      //Erstelle invariante Referenztabelle
      this.InitReferenceInvariantDataSource(ast);

      return true;
    }

    /// <summary>
    /// Tries a serialization clone when the source is an EMDataSource accepted by MatchType against
    /// AggCopiedEMDataSource. The clone is kept only if it has inner data; otherwise
    /// DataTableHelpers.CloneData copies the data.
    /// </summary>
    private static DataSource CreateClone(DataSource srcDataSource)
    {
      //Verwende erstmal der Einfachheit halber das serielle Klonen. Liefert zwar nicht das gleiche Ergebnis, aber jedenfalls ähnlich gut.
      if (srcDataSource is EMDataSource && TypeHelpers.MatchType(typeof(AggCopiedEMDataSource), srcDataSource.GetType()))
      {
        DataSource ds = SerializationBasedClone.CloneBySerialization<DataSource, AggCopiedEMDataSource>(srcDataSource, null);
        if (ds != null && ds.InnerDataSource != null) return ds;
      }
      return DataTableHelpers.CloneData(srcDataSource, typeof(AggCopiedEMDataSource), true);
    }
    /// <summary>
    /// Filter for the calculated-column properties passed on between source and clone: those typed
    /// IGeocoderComponent or matching WindowlessComponent.
    /// </summary>
    private static bool CopyCalculatedColumnBoundProperty(PropertyInfo pi)
    {
      return pi.PropertyType == typeof(IGeocoderComponent) ||
        TypeHelpers.MatchType(pi.PropertyType, typeof(BriveVik.WindowlessComponents.WindowlessComponent));
    }
    /// <summary>
    /// Deleted, infrastructure and hidden columns are skipped when source and clone columns are
    /// paired by position.
    /// </summary>
    private static bool IsDeletedOrInfrastructureColumn(Column c)
    {
      return c.Deleted || c.IsInfrastructureColumn || c.Hidden;
    }
    private static int GetNonDeletedNonInfrastructureColumnCount(DataSource ds)
    {
      return ds.Columns.Where(_c => !IsDeletedOrInfrastructureColumn(_c)).Count();
    }
    /// <summary>
    /// Pairs source and destination columns by their order among non-skipped columns and throws
    /// when the counts differ. Source [A, hidden H, B] against destination [A, B] pairs A with A
    /// and B with B; only pairs where both are calculated columns get the filtered properties
    /// passed on.
    /// </summary>
    private static void HackPatchCalculatedColumnBoundProperties(DataSource srcDataSource, DataSource srcDataDestination)
    {
      if (GetNonDeletedNonInfrastructureColumnCount(srcDataSource) != GetNonDeletedNonInfrastructureColumnCount(srcDataDestination))
        throw new ArgumentException("7597283765: Datenquellen nicht kompatibel");

      int j = 0;
      for (int i = 0; i < srcDataSource.Columns.Count; i++)
      {
        if (IsDeletedOrInfrastructureColumn(srcDataSource.Columns[i])) continue;
        var srcCcol = srcDataSource.Columns[i] as CalculatedColumn;
        while (IsDeletedOrInfrastructureColumn(srcDataDestination.Columns[j])) j++;
        var dstCcol = srcDataDestination.Columns[j++] as CalculatedColumn;

        if (srcCcol != null && dstCcol != null)
        {
          ObjectState.CopyPublicProperties(dstCcol, srcCcol, CopyCalculatedColumnBoundProperty);
        }
      }
    }

    /// <summary>
    /// The copy gets the source's DataManager only when the source exposes one and the copy can
    /// accept it.
    /// </summary>
    private static void SetDataSourceManager(DataSource ds, DataSource srcDataSource)
    {
      if (srcDataSource is IDataManagerProperty && ds is IDataManagerPropertyEx)
        ((IDataManagerPropertyEx)ds).DataManager = ((IDataManagerProperty)srcDataSource).DataManager;
    }
    private static void RemoveInvalidZuordnungRows(DataSource ds, ExternalReferenceDef extDef)
    {
      RemoveInvalidZuordnungRows(ds, extDef.ExternalRefFromColumn, extDef.ExternalRefToColumn);
    }
    /// <summary>
    /// Remembers, per from-value, the to-values already seen, using the values' own equality; sized
    /// to the row count of the checked table.
    /// </summary>
    class DoppelZuordnungChecker
    {
      Dictionary<object, List<object>> m_zuordnungen;
      public DoppelZuordnungChecker(int kapazitaet)
      {
        m_zuordnungen = new Dictionary<object, List<object>>(kapazitaet);
      }
      /// <summary>Gibt true, wenn es die Zuordnung schon vorher gab.</summary>
      public bool SchonVorhanden(object von, object nach)
      {
        List<object> a;
        if (!m_zuordnungen.TryGetValue(von, out a)) a = new List<object>();

        if (a.Contains(nach)) return true;

        a.Add(nach);
        m_zuordnungen[von] = a;

        return false;
      }
    }
    /// <summary>
    /// Read-only tables are left alone; missing columns throw ArgumentException. Rows with an empty
    /// from or to value and repeated from/to pairs are removed inside one batch update, and the
    /// removals are committed afterwards.
    /// </summary>
    internal static void RemoveInvalidZuordnungRows(DataSource ds, string colFromName, string colToName)
    {
      if (ds.ReadOnly) return;
      Column colFrom = ds.Columns[colFromName];
      Column colTo = ds.Columns[colToName];

      if (colFrom == null || colTo == null)
        throw new ArgumentException("ds und extDef passen nicht zueinander.");

      ColumnPropertyDescriptor pdFrom = colFrom.PropertyDescriptor;
      ColumnPropertyDescriptor pdTo = colTo.PropertyDescriptor;

      //Lösche alle Zeilen, in denen Von und nach null ist.
      //Lösche alle Zeilen, in denen es doppelte Zuweisungen gibt.

      DoppelZuordnungChecker chk = new DoppelZuordnungChecker(ds.Count);
      ds.BeginDataBatchUpdate();
      try
      {
        foreach (object o in ds)
        {
          //SchonVorhanden bitte nicht vor den anderen bedingungen, denn es verschiebt sich das Kriterium, wenn die dropCondition beim dritten Mal wahr ist...
          object von = pdFrom.GetValue(o), nach = pdTo.GetValue(o);
          bool bDrop = von.IsNullOrDBNullOrEmptyString() || nach.IsNullOrDBNullOrEmptyString();
          // The |= operator does not short-circuit, so every row, even one already dropped for an
          // empty value, is recorded in the checker.
          bDrop |= chk.SchonVorhanden(von, nach);

          if (bDrop)
          {
            ds.Remove(o);
          }
        }
      }
      finally
      {
        ds.EndDataBatchUpdate();
      }
      // Committing after EndDataBatchUpdate finalizes the removals made during the batch.
      ds.CommitRemove();
    }

    /// <summary>Erstellt aus der nativen eine wrapeproofe Referenz</summary>
    /// <remarks>Incredibly expensive!</remarks>
    private static DataSource CreateSelectedRefTableCopy(EMDocument doc, DataSource srcDataSource, string[] visibleColumns, CreateSelectedRefTableCopyOps creationOps)
    {
      // DirectUse hands back the source itself, so all later changes by the caller, such as
      // removing invalid rows, act on the external table.
      if (creationOps == CreateSelectedRefTableCopyOps.DirectUse) return srcDataSource;

      BriveVik.Easymap.App.DataManager.DataManager mgr = null;
      if (srcDataSource is IDataManagerProperty) mgr = ((IDataManagerProperty)srcDataSource).DataManager;

      bool bProvBased = srcDataSource is ProviderBasedDataSource;
      DataSource tgtDataSource = null;

      //null: Beziehe alle Spalten ein
      //Prüfe, ob es schneller/weniger Speicher-intensiver ist, beim kopieren nur die benötigten Spalten einzubinden
      //und wie stark das im Gegenzug dafür ist, dass die Bindungen erhalten... nee, das haut alles nicht hin, weil die
      //berechneten Felder sind ja der Witz an der ganzen Sache. Daher nur:

      if (creationOps == CreateSelectedRefTableCopyOps.CreateCopy)
      {
        // The clone's undo is suspended during the rework and resumed at the end of this branch,
        // so none of these edits become undo steps.
        tgtDataSource = CreateClone(srcDataSource);
        var tgtcemds = tgtDataSource as EMDataSource;
        if (tgtcemds != null) tgtcemds.SuspendGenerateUndo();

        HackPatchCalculatedColumnBoundProperties(srcDataSource, tgtDataSource);
        
        var providerBasedDummy = tgtDataSource as ProviderBasedDataSource;
        // The copy drops the primary key, gets a new GUID name so it cannot clash with the source,
        // and a "copy of" caption.
        tgtDataSource.PrimaryKey = null;
        tgtDataSource.Name = Guid.NewGuid().ToString();
        tgtDataSource.Caption = String.Format(Factories_Resources.Fmt_KopieVonX, srcDataSource.Caption);
        if (providerBasedDummy != null) providerBasedDummy.PersistData = true;

        SetDataSourceManager(tgtDataSource, srcDataSource);

        // Within the kept columns, calculated columns other than __RowIndex are turned into plain
        // data columns, so the copy holds their values instead of their formulas.
        for (int i = tgtDataSource.Columns.Count-1; i >= 0 ; i--)
        {
          if (visibleColumns == null || visibleColumns.Contains(tgtDataSource.Columns[i].Name))
          {
            if (tgtDataSource.Columns[i] is CalculatedColumn && tgtDataSource.Columns[i].Name != "__RowIndex")
              DataTableHelpers.BerechneteSpalteUmwandeln(tgtDataSource.Columns[i]);
          }
        }

        HashSet<string> oldInnerColumnNamesNeededForProviderSave = new HashSet<string>();
        foreach (Column c in tgtDataSource.Columns.ToArray())
        {
          // Columns not listed are removed, __RowIndex excepted; the inner names of the survivors
          // are collected for trimming the provider's DataTable.
          if (visibleColumns!=null && !visibleColumns.Contains(c.Name) && c.Name != "__RowIndex")
          {
            tgtDataSource.Columns.Remove(c);
            continue;
          }
          oldInnerColumnNamesNeededForProviderSave.Add(c.InnerColumnName);

          //Die ganzen berechneten Sachen sind Anwenderdaten, wenn benutzer die vereinfachte Referenzierung bekommt.
          try
          {
            // Non-calculated columns become writable; exceptions from columns that refuse this are
            // swallowed, so one such column does not stop the loop.
            if (!(c is CalculatedColumn)) c.ReadOnly = false; //Einige Spalten, die ignoriert werden, werfen Ausnahmen, wenn nicht im Ausgangszustand = ReadOnly.
          }
          catch { }
          //TypeConverter ist auch nicht erwünscht, da dieser vor dem kopieren konvertiert wird.
          BriveVik.Data.IFormatSettingConvertFrom mcf = c.TypeConverter as BriveVik.Data.IFormatSettingConvertFrom;
          // Converters that must convert incoming values are removed, since values were already
          // converted when copied.
          if (mcf != null && mcf.MustConvertFrom)
            c.TypeConverter = null;
        }

        DataTable t = tgtDataSource.InnerDataSource as DataTable;
        // For provider-based sources the inner DataTable loses every column that no kept column
        // refers to.
        if (providerBasedDummy != null && bProvBased && t!=null)
        {
          for (int i = t.Columns.Count - 1 ; i >= 0 ; i--)
          {
            DataColumn c = t.Columns[i];
            if (!oldInnerColumnNamesNeededForProviderSave.Contains(c.ColumnName))
              t.Columns.RemoveAt(i);
          }
        }

        //Convert Data Types for Reference column-Speed-Up - any other way?
        if (providerBasedDummy != null && bProvBased)
          ChangeDataTypes(providerBasedDummy, typeof(string));
        else
          ChangeDataTypes2(tgtDataSource, typeof(string));
        if (tgtcemds != null) tgtcemds.ResumeGenerateUndo();
      }
      else
      {
        NotifyingStringCollection subSet = new NotifyingStringCollection();
        subSet.AddRange(visibleColumns);
        // Other modes wrap the source in a read-only linked view whose from and to columns are the
        // first two listed names; a document binding keeps it linked to the source.
        tgtDataSource = new LinkedReferenceIntegrityCheckedDataSource(srcDataSource, visibleColumns[0], visibleColumns[1], visibleColumns);
        tgtDataSource.ReadOnly = true;
        LinkedReferenceIntegrityCheckedDataSource_Internal.LinkedReferenceIntegrityCheckedDataSourceBinding bind =
          new LinkedReferenceIntegrityCheckedDataSource_Internal.LinkedReferenceIntegrityCheckedDataSourceBinding(doc, (LinkedReferenceIntegrityCheckedDataSource)tgtDataSource);
        DocumentHelper.CreateBinding(doc, bind, bind.BindFrom, bind.BindTo, false, true);
        SetDataSourceManager(tgtDataSource, srcDataSource);
      }

      //DataTbale in dieser Hinsicht dem wrapper vorziehen
      for (int i = tgtDataSource.Columns.Count-1; i >= 0; i--)
      {
        Column c = tgtDataSource.Columns[i];
        if (!visibleColumns.Contains(c.Name) && !c.Hidden)
        {
          tgtDataSource.Columns.Remove(c);
        }
      }

      tgtDataSource.SyncInnerProperties = true;
      return tgtDataSource;
    }
    public void InitReferenceExternal(AggregationStructureComponent ast)
    {
      //Das funktioniert in mehreren Kategorien.
      //1. Es ist mit dem DataManager nur ein Zugriff auf die Table möglich -> Table muß für die Referenz kopiert werden.
      //2. Es dürfen Spalten nur hier sichtbar sein müssen -> Table muß für die Referenz kopiert werden.
      //3. Es ist mit dem DataManager ein Zugriff auf die Table möglich und alle Spalten sind durchgehend sichtbar -> Referenz des außenstehenden Tabellenobjektes wird unverändert verwendet.
      //   Ausnahme!!! Es ist dann trotzdem ein Copy. Hier ist es, weil bei den Einstellungen der Projektionseigenschaften die Kopie nötig ist, auch wenn der Anwender nichts mehr von der Verwendung eines RowIndexes wissen will.

      DataSource originalDataSource = null;
      // The table is copied or linked according to the definition's access mode, passing only the
      // from and to columns.
      var ds = ExternalReferenceDefinition.ExternalDataSource;
      originalDataSource = CreateSelectedRefTableCopy(Document, ds, 
       new string[] { ExternalReferenceDefinition.ExternalRefFromColumn, ExternalReferenceDefinition.ExternalRefToColumn }, 
       ExternalReferenceDefinition.ExternalReferenceAccessMode);

      this.InitTableUndo(originalDataSource as EMDataSource);
      originalDataSource.AssertAddNewIndexIsNeg();

      // In DirectUse mode the working table is the external table itself, so invalid and repeated
      // rows are removed from it.
      RemoveInvalidZuordnungRows(originalDataSource, ExternalReferenceDefinition);

      //HACK: Doppelte Referenzspalten stören nicht nur bei der invarianten Zuordnungstabelle, sondern auch beim Set-Kopplung. Es ist ungeklärt,
      //dass die Referenzanforderung an doppelte Spalten im SetKopplung deutlich geringer ist, aber aus Zeitgründen muss der Fehler auf 
      //EMDataSource Ebene gehackt werden.
      if (ExternalReferenceDefinition.ExternalRefFromColumn.Equals(ExternalReferenceDefinition.ExternalRefToColumn) &&
          ExternalReferenceDefinition.ExternalReferenceAccessMode == CreateSelectedRefTableCopyOps.DirectUse)
      {
        var innerDT = originalDataSource.InnerDataSource as DataTable;
        if (innerDT != null)
        {
          innerDT.AcceptChanges();
          string newName = String.Format("KopierteToCol_{0}", Guid.NewGuid());
          Column extFromCol = originalDataSource.Columns[ExternalReferenceDefinition.ExternalRefFromColumn];
          DataColumn origin = innerDT.Columns[extFromCol.InnerColumnName];
          var dup = innerDT.Columns.Add(newName, origin.DataType);
          foreach (DataRow row in innerDT.Rows)
            row[dup] = row[origin];
          var aggCol = originalDataSource.GetColumnGenerator().GenerateColumn(((ITypedList)innerDT.AsDataView()).GetItemProperties(null)[newName]);
          ExternalReferenceDefinition.ExternalRefToColumn = newName;
        }
      }

      originalDataSource.Caption = GetReferenceCaption(ast);

      Document.DataManager.DataSources.Add(originalDataSource);
      {
        // One-to-one assignment is used only without multi-assignment and only for Distrikte
        // structures.
        EMDataSourceReference r = new EMDataSourceReference();
        r.FromColumnName = ExternalReferenceDefinition.ExternalRefFromColumn;
        r.ToColumnName = ExternalReferenceDefinition.ExternalRefToColumn; 
        r.DataSource = originalDataSource;
        r.Caption = Factories_Resources.Tabelle + " " + r.DataSource.Caption + ": " + r.FromColumnName + "->" + r.ToColumnName;
        r.UseMultiAssignment=this.UseMultiassignment;
        r.UseOneToOneAssignment=!UseMultiassignment && ast.StructureType== AggregationStructure.AggregationStructureTypes.Distrikte;
        this.AppendLockColumn(r);

        ast.Reference = r;
        SetKeyColumnMetadata(r.DataSource.Columns[r.FromColumnName]);
        SetKeyColumnMetadata(r.DataSource.Columns[r.ToColumnName]);
      }
      // The invariant table is built once the reference exists, since it wraps the reference's
      // columns.
      this.InitReferenceInvariantDataSource(ast);
      originalDataSource.AssertAddNewIndexIsNeg();

      //Registrieren beim RowStateManager
      Document.RowStateManager.AddRegEntry(ds, ExternalReferenceDefinition.ExternalRefFromColumn, ast.BaseLayer.Key(), false); //Keyzuordnung bleibt fest, weil sicherheitsrelevant
      // These registrations use the external table and the to-column name, which is the duplicate
      // column if it was redirected above.
      Document.RowStateManager.AddRegEntry(ds, ExternalReferenceDefinition.ExternalRefToColumn, ast.Key(), false); //Keyzuordnung bleibt fest, weil sicherheitsrelevant
    }
    /// <summary>
    /// Order matters: an existing reference is kept, the informational key length is set,
    /// hierarchies force the integrated variant, and only if that returns false is an external or
    /// empty reference built.
    /// </summary>
    public virtual void InitReference(AggregationStructureComponent ast)
    {
      if (Document == null) throw new InvalidOperationException("Document == null");
      if (ast.Reference != null) return;
      
      EMAggregationStructureComponent ast2 = ast as EMAggregationStructureComponent;
      if (ast2!=null && this.SetInformationalKeyLen) ast2.InformationalHierarchicalKeyLen = HierarchieStellenEinzeln;

      if (UseHierarchie) UseIntegratedReference = true; //Die UseIntegratedReference-Variante zeigt das einzige sinnvolle Anwendungsverhalten für eine-Hierarchie!

      if (UseIntegratedReference && InitIntegratedReference(ast)) return;

      if (ExternalReferenceDefinition != null) InitReferenceExternal(ast);
      else
      {
        InitEmptyReference(ast);
      }
    }
    /// <summary>
    /// Builds a new hidden From/To string table as the reference. UiRO is true when an integrated
    /// reference was wanted but the base is an aggregation structure, meaning
    /// InitIntegratedReference declined it.
    /// </summary>
    public void InitEmptyReference(AggregationStructureComponent ast)
    {
      bool UiRO = UseIntegratedReference && ast.BaseLayer is AggregationStructure;
      string empty1 = ast.BaseLayer.ToString();
      // The From caption is the base layer's plural entity name for logical layers, otherwise its
      // ToString text.
      if (ast.BaseLayer is ILogicalLayer) empty1 = ((IGeographicStructure)(ILogicalLayer)ast.BaseLayer).GetEntityName(EntityNameArgs.Plural);
      DataTable t = new DataTable();
      TraceHelper.Assert(!t.CaseSensitive);
      DataColumn c1 = t.Columns.Add();
      c1.ColumnName = "From";
      c1.Caption = empty1;
      c1.DataType = typeof(string);
      DataColumn c2 = t.Columns.Add();
      c2.ColumnName = "To";
      c2.Caption = ast.GetEntityName(EntityNameArgs.Singular);
      c2.DataType = typeof(string);

      DataTableHelpers.CheckDataTableColumns(t);

      EMDataSource ds = CreateEMDataSource(true);
      ds.SetInnerDataSource(t);
      ds.PersistData = true;
      ds.AutoGenerateColumns();
      ds.ReadOnly = false;
      ds.Caption = GetReferenceCaption(ast);

      //Wurden die internen Spalten nicht von außen geöffnet, sind diese wegen Identitätswahrung readonly schaltbar.
      if (UiRO) foreach (Column cx in ds.Columns) cx.ExtendedProperties["UserReadOnly", false] = true;

      DataSourceReference r = new EMDataSourceReference();
      r.FromColumnName = c1.ColumnName;
      r.ToColumnName = c2.ColumnName;
      r.DataSource = ds;
      // Multi-assignment needs UseMultiassignment and either no hierarchy or a logical base layer;
      // with a hierarchy over an aggregation structure it is off.
      r.UseMultiAssignment = (!UseHierarchie || ast.BaseLayer is ILogicalLayer) && UseMultiassignment;
      r.UseOneToOneAssignment = !UseMultiassignment && ast.StructureType == AggregationStructure.AggregationStructureTypes.Distrikte;
      // For UiRO the lock column is a constant read-only expression; otherwise the usual rules of
      // AppendLockColumn apply.
      if (UiRO)
        this.AppendLockColumn(r, true);
      else
        this.AppendLockColumn(r);
      ast.Reference = r;
      SetKeyColumnMetadata(r.DataSource.Columns[r.FromColumnName]);
      SetKeyColumnMetadata(r.DataSource.Columns[r.ToColumnName]);
      this.InitReferenceInvariantDataSource(ast);
    }
    /// <summary>Erstellt einen Column für die Referenzierung, die bei Erzeugung eines neuen Objektes aus dem Basislayer
    /// erstellt wird, auch in der DeRef-Objektzuordnungstabelle (sog. Invarianten Referenz) eine Entsprechung hat.
    /// 
    /// Liefert true im Falle einer externen Zuordnungstabelle, wenn die Zuordnungstabelle durch die Methode erzeugt wurde.
    /// </summary>
    internal bool AppendLockColumn(IReference r)
    {
      DataSourceReference lr = r as DataSourceReference;
      if (lr == null) return false;

      var pvds = lr.DataSource as ProviderBasedDataSource;
      bool bIsReadonlyConstantColumn = pvds == null || pvds.ReadOnly;

      return this.AppendLockColumn(r, bIsReadonlyConstantColumn);
    }
    /// <summary>
    /// Returns true only when a lock column was created: the constant expression column or a new
    /// DataTable column. An existing or restored column returns false, and a
    /// non-DataSourceReference returns false unchanged.
    /// </summary>
    private bool AppendLockColumn(IReference r, bool useReadOnlyConstantColumn)
    {
      DataSourceReference lr = r as DataSourceReference;
      if (lr == null) return false;


      //Wenn solch eine Tabelle ein readonly Zuordnungstabelle ist, dann muss erstmal eine
      //spalte angelegt werden.
      //Die Spalte muss auf die entsprechende ausdeutung reagieren... (zugreifung...)
      if (useReadOnlyConstantColumn)
      {
        // The constant is an unlocked state marked as disabled-locked, stored as a ushort default
        // value.
        EMReferenceLockStates s = ReferenceLockStates.NewUnlocked().ToEMLockStates();
        s.EMDisabledLocked = true;
        ExpressionColumn exCol = new ExpressionColumn();
        exCol.DataType = typeof(ushort);
        exCol.Name = RefLockStateColumnName;
        exCol.Caption = Factories_Resources.BestandsschutzSpalteCaption;
        exCol.DefaultValue = (ushort) (ReferenceLockStates) s;
        // The expression is the default value's number text, so every row evaluates to the same
        // lock state.
        exCol.Expression = exCol.DefaultValue.ToString();
        exCol.ReadOnly = true;
        lr.DataSource.Columns.Add(exCol);

        lr.LockColumnName = exCol.Name;
        return true;
      }

      //Hinzufügen der Spalten.
      //Prüfe erst einmal, ob die Spalten schon existeieren, weil Gridsetup wohl auch verändert und ggf neue Spalten einherrühert.
      DataTable t = lr.DataSource.InnerDataSource as DataTable;
      // Without an inner DataTable no column can be added, and LockColumnName stays unset.
      if (t == null) return false;

      // A lock column already visible in the data source is reused as is.
      if (lr.DataSource.Columns.Contains(RefLockStateColumnName))
      {
        lr.LockColumnName = RefLockStateColumnName;
        return false;
      }
      if (t.Columns.Contains(RefLockStateColumnName))
      {
        //Die Spalte wurde schonmal angelegt und ist nur versteckt. Es wird wohl der einfachste weg sein, die Spalte wieder herzustellen.
        // weil "Inproper table(?)" formulierung in der Structure zu komplizierten Bedingungen führt, die schwer einhaltbar sind. (Und in diesem Falle
        //wohl auch unmöglich immer einzuhalten...)
        Column c = new Column(t.Columns[RefLockStateColumnName]);
        lr.DataSource.Columns.Add(c);
        lr.LockColumnName = c.Name;
        return false;
      }
      else
      {
        // Otherwise a non-nullable ushort column defaulting to the unlocked state is added to the
        // inner DataTable, and the assertion checks that it appeared in the data source.
        DataColumn c = new DataColumn();
        c.ColumnName = RefLockStateColumnName;
        c.Caption = Factories_Resources.BestandsschutzSpalteCaption;
        c.DataType = typeof(ushort);
        c.DefaultValue = ((UshortConvertible)ReferenceLockStates.NewUnlocked()).ToUshort();
        c.AllowDBNull = false;
        t.Columns.Add(c);
        TraceHelper.Assert(lr.DataSource.Columns.Contains(c.ColumnName));
        lr.LockColumnName = c.ColumnName;
        return true;
      }
    }
  }
}
