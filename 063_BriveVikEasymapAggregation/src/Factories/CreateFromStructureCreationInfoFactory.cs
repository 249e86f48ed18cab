/*
 * Builds one or more stacked aggregation structures inside an EMDocument from a
 * StructureCommonCreationInfo, then places them as layers into named maps and creates or extends
 * the base-data table for them. Create drives the whole run: for each StructureCreationInfo it
 * makes a component, gives it a unique caption, and walks a per-level
 * EMAggregationStructureFactory through reference, property store, coupling, binding, UI and
 * integrity steps, with each new level becoming the base layer of the next. After the loop it
 * calls InsertLayers, reads one polygon, calls AddViews and only then runs the queued table-undo
 * starters. Progress goes through one reused ProgressEventArgs, and Document must be set before
 * Create is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Interfaces;
using BriveVik.Services;
using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Easymap.Aggregation.Commands.Internal;
using BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal;
using static BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.BasisdatenViewFactoryProperties;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Factories.Internal;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.App.Kopplung;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.Common;
using BriveVik.Maps.Aggregation.Components;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Geometry;
using BriveVik.Easymap.Aggregation.Factories.PointStructures;
using BriveVik.Common.Logging;
using EM = BriveVik.Easymap.Aggregation.Factories.Factories_Resources;
using AggregationExt = BriveVik.Easymap.Aggregation;
using BriveVik.Easymap.Aggregation.Components.PropertyPages;

namespace BriveVik.Easymap.Aggregation.Factories
{
    /// <summary>
    /// Factory zur Erstellung einer Gebietsstruktur anhand der über die Klasse StructureCreationInfo angebenen Angaben.
    /// </summary>
    internal partial class CreateFromStructureCreationInfoFactory : IProgressReporter
    {
        /// <summary>
        /// Progress-Event-Objekt, was wiederverwendet wird, um keine teuren Objekterstellungen zu machen.
        /// </summary>
        private ProgressEventArgs m_pea = null;

        /// <summary>
        /// Standard-Konstruktor
        /// </summary>
        public CreateFromStructureCreationInfoFactory()
        {
            // The event object is created here so RaiseProgressChanged has something to fire on
            // from the first call; its setter is public, which is why RaiseProgressChanged still
            // checks for null.
            this.ProgressChanged = new BriveVik.Common.EventsHandling.WeakEvent<ProgressEventHandler>();
        }

        /// <summary>
        /// Ob ein Abbruch während der Erstellung zugelassen wird.
        /// </summary>
        public bool AllowCancel { get; set; }

        /// <summary>
        /// Prüft, ob eine Struktur bereits mit dem angegebenen Namen existiert oder nicht
        /// </summary>
        /// <param name="strukturCaption">Name der Struktur</param>
        /// <returns>true, falls es die Struktur gibt</returns>
        private bool StrukturExists(string strukturCaption)
        {
            // Only captions of structures not marked Deleted count as taken, so the name of a
            // deleted structure may be reused by a new one.
            foreach (AggregationStructureComponent comp in this.Document.GetAggregationStructureManager().Strukturen)
            {
                // Object.Equals compares without throwing when either caption is null; two null
                // captions count as equal.
                if (!comp.Deleted && Object.Equals(comp.Caption, strukturCaption) )
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Holt einen noch nicht im Document existierenden Namen der Struktur
        /// </summary>
        /// <param name="name">Ursprünglicher Name</param>
        /// <returns>Neuer Name</returns>
        private string GetNextStrukturName(string name)
        {
            // Keeps asking the structure manager for the next caption candidate until one is free
            // among the non-deleted structures; a name that is already free comes back unchanged
            // without calling GetNextCaption at all.
            while (this.StrukturExists(name))
            {
                name = Document.AggregationStructureManager.GetNextCaption(name, false);
            }
            return name;
        }

        /// <summary>
        /// Infosammlung, um die EMAggregationStructureFactory mit Defaultwerten aus dem StructureCreationInfo -Obj. zu befüllen
        /// </summary>
        /// <param name="factory">Die zubefüllende EMAggregationStructureFactory</param>
        /// <param name="sci">Die StruktureCreationInfo als Vorlage</param>
        public static void InitEMAggregationStructureFactoryFromStructureCreationInfo(EMAggregationStructureFactory factory, StructureCreationInfo sci)
        {
            ExternalReferenceDef referenceDef = null;

            // Both conditions are needed: an external reference is described only when internal
            // references are switched off and a data source actually exists.
            if (!sci.UseInternalReference && (sci.ReferenceDataSource != null))
            {
                referenceDef = new ExternalReferenceDef();
                referenceDef.ExternalRefFromColumn = sci.ReferenceFromColumn;
                referenceDef.ExternalRefToColumn = sci.ReferenceToColumn;
                referenceDef.ExternalDataSource = sci.ReferenceDataSource;
                referenceDef.ExternalReferenceAccessMode = sci.ExternalReferenceAccessMode;
            }

            ExternalPropertyStoreDef districtDataDef = null;
            // Same rule as for the reference: external district data is set up only when it is not
            // internal and a data source is present, otherwise districtDataDef stays null.
            if (!sci.UseInternalDistrictData && (sci.DistrictDataDataSource != null))
            {
                districtDataDef = new ExternalPropertyStoreDef();
                districtDataDef.ExternalDataSource = sci.DistrictDataDataSource;
                districtDataDef.ExternalKeyColumn = sci.DistrictDataKeyColumn;
                districtDataDef.ExternalNameColumn = sci.DistrictDataNameColumn;
                districtDataDef.ExternalFillColumn = sci.DistrictDataFillColumn;
                districtDataDef.ExternalWeightColumn = sci.DistrictDataWeightColumn;
                districtDataDef.LocationPositionGeocoder = sci.LocationPositionGeocoder;
                districtDataDef.ExternalPropertyStoreAccessMode = sci.ExternalPropertyStoreAccessMode;
                KopplungHelper.AddKopplung(factory.Document, districtDataDef.ExternalDataSource, districtDataDef.LocationPositionGeocoder);
            }

            factory.UseIntegratedReference = false; // Das übernimmt jetzt die Gebietstuktur bzw. können es die Eigenschaften immer auslesen
            factory.UseMultiassignment = sci.UseMehrfachzuordnung;
            factory.HierarchieStellenEinzeln = sci.HierarchicalKeyLen;
            factory.ExternalPropertyStoreDefinition = districtDataDef;
            factory.ExternalReferenceDefinition = referenceDef;
        }

        /// <summary>
        /// Erstellt die einzelne Gebietsstruktur
        /// </summary>
        /// <returns></returns>
        protected virtual AggregationStructureComponent CreateStructure()
        {
            // Overrides must return an EMAggregationStructureComponent, because Create casts the
            // result with as and uses it on the next line without a null check.
            return new EMAggregationStructureComponent();
        }

        /// <summary>
        /// Erstellt die Factory, welche die Kopplungen in der Struktur anlegt
        /// </summary>
        /// <returns></returns>
        protected virtual EMAggregationStructureFactory CreateFactory(StructureCommonCreationInfo commonCreationInfo)
        {
            // Hook for derived factories; the base version ignores commonCreationInfo and always
            // returns a plain EMAggregationStructureFactory.
            return new EMAggregationStructureFactory();
        }

        /// <summary>
        /// Hauptmethode um alle Gebietsstrukturen hinzuzufügen
        /// </summary>
        /// <param name="commonCreationInfo">Die Struktur-Erzeugungsinfo</param>
        public void Create(StructureCommonCreationInfo commonCreationInfo)
        {
            IGeographicStructure currentBaseLayer = commonCreationInfo.RootStructure;
            List<AggregationStructureComponent> createdComponents = new List<AggregationStructureComponent>();

            // Clearing the cached event args makes the first RaiseProgressChanged of this run
            // create a new ProgressEventArgs instead of reusing one from an earlier run.
            this.m_pea = null;
            this.RaiseProgressChanged(EM.Progress_EinfuegenDerGebietsstruktur, 0f);

            List<Action> actionList = new List<Action>();

            // The loop shares 90 percent of the progress bar; the remaining steps after the loop
            // all report 90 until the final 100.
            const float ProgressWeightCreate = 90.0f;

            for (int i = 0; i < commonCreationInfo.StructureCreationInfos.Count; i++)
            {
                StructureCreationInfo sci = commonCreationInfo.StructureCreationInfos[i];
                // A null result from an override that returns another component type would throw a
                // NullReferenceException on the next line.
                EMAggregationStructureComponent eaSC = this.CreateStructure() as EMAggregationStructureComponent;
                eaSC.DistrictPropertyStore = null;

                eaSC.StructureType = commonCreationInfo.StructureType;
                // The geometry type is derived from the root structure for every level, not from
                // the immediate base layer.
                eaSC.GeometryType = AggregationStructure.GetInheritedGeometryType(commonCreationInfo.RootStructure);
                eaSC.Caption = this.GetNextStrukturName(sci.StructureName);
                eaSC.SetEntityName(EntityNameArgs.Plural, sci.PluralEntityName);
                eaSC.SetEntityName(EntityNameArgs.Singular, sci.SingularEntityName);

                var topProgress = i * ProgressWeightCreate / commonCreationInfo.StructureCreationInfos.Count;
                var progressPart = ProgressWeightCreate / commonCreationInfo.StructureCreationInfos.Count;
                this.RaiseProgressChanged(string.Format(EM.Progress_AnlegenDer0, eaSC.Caption), topProgress);
                EMAggregationStructureFactory ftAggregationStructure = this.CreateFactory(commonCreationInfo);
                // The factory needs the document before
                // InitEMAggregationStructureFactoryFromStructureCreationInfo registers couplings
                // and before any tables are created.
                ftAggregationStructure.Document = this.Document;
                ftAggregationStructure.SuspendUndoForNewTables = true;

                ftAggregationStructure.BaseLayer = currentBaseLayer;
                // BaseLayer must be assigned first because InitBaseLayer sets up the component
                // against that base layer.
                ftAggregationStructure.InitBaseLayer(eaSC);
                try
                {
                    InitEMAggregationStructureFactoryFromStructureCreationInfo(ftAggregationStructure, sci);
                    // The component enters the document's structure collection before references
                    // and property stores are built; this needs Document to be non-null, otherwise
                    // AggregationStructures returns null.
                    this.AggregationStructures.Add(eaSC);
                    // Only on the first level, for a hierarchical key type whose root keys are not
                    // yet known to be hierarchical, and only when the base layer is itself an EM
                    // aggregation component.
                    if (commonCreationInfo.KeyType == KeyTypes.Hierarchical &&
                        i == 0 &&
                        !commonCreationInfo.RootKeysAreHierarchical &&
                        (eaSC.BaseLayer is EMAggregationStructureComponent))
                    { // Feststellen der informationalem Hierarchietiefe der hierarchischlosen schlüsselbasierten Grundebene einer hierarchischen Struktur; so auch der zu erstellenden.
                        EMAggregationStructureComponent baseLayerEaSC = eaSC.BaseLayer as EMAggregationStructureComponent;
                        // Stores the length of the longest key found in the base layer as its
                        // informational key length, and the flag set on the next line then counts
                        // for all later levels and for telemetry.
                        baseLayerEaSC.InformationalHierarchicalKeyLen = StructuralTree.GetLongestKey(baseLayerEaSC);
                        // This writes into the caller's commonCreationInfo, so the change outlives
                        // this call.
                        commonCreationInfo.RootKeysAreHierarchical = true;
                    }

                    // Example with a hierarchical key type and non-hierarchical root keys that the
                    // block above did not upgrade: level 0 gets false, levels 1 and up get true.
                    // With a free key type this is always false.
                    ftAggregationStructure.UseHierarchie = (i > 0 || commonCreationInfo.RootKeysAreHierarchical) && commonCreationInfo.KeyType == KeyTypes.Hierarchical;
                    ftAggregationStructure.SetInformationalKeyLen = commonCreationInfo.KeyType == KeyTypes.Hierarchical;
                    this.RaiseProgressChanged(string.Format(EM.Progress_AnlegenDerZuordnungstabelleZu0, eaSC.Caption), topProgress);
                    // The reference table is built after UseHierarchie is decided, since the
                    // reference and later steps read that setting.
                    ftAggregationStructure.InitReference(eaSC);

                    this.RaiseProgressChanged(string.Format(EM.Progress_AnlegenDerDistriktdatentabelleZu0, eaSC.Caption), topProgress);
                    ftAggregationStructure.InitPropertyStore(eaSC);

                    this.RaiseProgressChanged($"Erstellen der Kopplungen zu {eaSC.Caption}", topProgress);
                    ftAggregationStructure.SetKopplung(eaSC);

                    this.RaiseProgressChanged(string.Format(EM.Progress_AnlegenDerBindungenZu0, eaSC.Caption), topProgress);
                    ftAggregationStructure.InitBindings(eaSC);
                    // The control UI is created right after the bindings, before the key schema
                    // and integrity steps.
                    ftAggregationStructure.CreateControlUI(eaSC);

                    this.RaiseProgressChanged(string.Format(EM.Progress_HerstellungDerIntegritaetZu0, eaSC.Caption), topProgress + progressPart * 0.5f);
                    EMAggregationStructureFactory.CorrectKeySchema(eaSC);
                    // Covers a non-hierarchical key type on hierarchical root keys: hierarchy is
                    // switched on only for the integrity steps below and switched off again right
                    // after them.
                    bool tempHierarchie = ((commonCreationInfo.KeyType != KeyTypes.Hierarchical) && commonCreationInfo.RootKeysAreHierarchical);
                    if (tempHierarchie)
                    {
                        ftAggregationStructure.UseHierarchie = true;
                        eaSC.InformationalHierarchicalKeyLen = sci.HierarchicalKeyLen;
                        // The original key length is also stored through the restore command, so
                        // that command can later rebuild the hierarchical base assignment with it.
                        Commands.CommandHierarchsicheBasiszuordnungWiederherstellen.SetOriginalHierarchicalKeyLen(eaSC, sci.HierarchicalKeyLen);
                    }
                    this.Document.DbgCheckBatchUpdateRunning();
                    // Integrities are initialised and checked while the temporary hierarchy
                    // settings are in force, so both calls must stay between the two
                    // tempHierarchie blocks.
                    ftAggregationStructure.InitIntegrities(eaSC);
                    ftAggregationStructure.RunIntegrityChecks(eaSC);
                    if (tempHierarchie)
                    {
                        eaSC.InformationalHierarchicalKeyLen = -1;
                        ftAggregationStructure.UseHierarchie = false;
                    }
                }
                finally
                {
                    // Because this sits in finally, the undo starter of a level is queued even
                    // when one of its setup steps throws.
                    actionList.Add(ftAggregationStructure.StartDataTableUndos); //Erst am Ende bei der Anzeige wegen der vielen möglichen Excpetion aufgrund zu vieler Eintr.
                }

                // Built from the factory's external property store definition, which is null when
                // internal district data was chosen.
                eaSC.InformationalDistrictPropertyStoreInitializationData = new InformationalDistrictPropertyStoreInitializationData(this.Document, ftAggregationStructure.ExternalPropertyStoreDefinition, eaSC.StructureType);
                // Hierarchical levels get no reference initialisation data; all other levels get
                // it from the factory's external reference definition, which may be null.
                if (!ftAggregationStructure.UseHierarchie)
                {
                    eaSC.InformationalReferenceInitializationData = new InformationalReferenceInitializationData(this.Document, ftAggregationStructure.ExternalReferenceDefinition, eaSC.StructureType);
                }
                createdComponents.Add(eaSC);
                currentBaseLayer = eaSC;
                // Logs one telemetry entry per level, using the options of that level's
                // StructureCreationInfo.
                this.LogTelemetry(sci);
            }

            // Die Eebenen in die Karten einfügen
            this.RaiseProgressChanged(EM.Progress_EinfuegenDerEbenenInDieKarten, ProgressWeightCreate);
            // Runs once after all levels exist, so root and lower layers can be added to the maps
            // in a single pass.
            this.InsertLayers(commonCreationInfo, createdComponents);

            // Ein Polygon generieren lassen
            this.RaiseProgressChanged(EM.Progress_BerechnungDerGebietspolygone, ProgressWeightCreate);
            // Guarded so that a run with no levels, or a first level without elements, skips the
            // read.
            if ((createdComponents.Count > 0) && (createdComponents[0].Elements.Count > 0))
            {
                try
                {
                    // Reads the Shape of the first element only to trigger whatever work its
                    // getter does; the value is discarded, and any exception is ignored so
                    // creation carries on.
                    PolyPolygonF _ = ((IPolygonBound)createdComponents[0].Elements[0]).Shape;
                }
                catch (Exception)
                {
                }
            }

            // Tabellen erzeugen
            this.RaiseProgressChanged(EM.Progress_TabellenErstellen, ProgressWeightCreate);
            // Views are created before the queued undo starters run, so building the tables
            // happens while their undo is still suspended.
            this.AddViews(commonCreationInfo, createdComponents);
            foreach (Action a in actionList)
            {
                // Runs the StartDataTableUndos of each level in level order.
                a();
            }

            // Finished = true makes RaiseProgressChanged clear m_pea itself; the next line clears
            // it again.
            this.RaiseProgressChanged(EM.Progress_GebietsstrukturEingefuegt, 100f, true); //Constructor kann jetzt wieder den Undo-Modus aktivieren für beliebige Arbeit
            this.m_pea = null;

            this.LogTelemetry(commonCreationInfo);
        }

        /// <summary>
        /// Returns the GeographicArea that received the layer: the container itself when it is one,
        /// otherwise the first area that did not exist before the insert, or null if none appeared.
        /// The doc parameter is not read.
        /// </summary>
        private GeographicArea CreateAndInsert(EMGeographicLayerFactory factory, WindowlessContainer container, EMDocument doc)
        {
            GeographicArea[] oldGeographicAreas = this.Document.NodeManager.FindByType<GeographicArea>(false).ToArray();
            factory.CreateAndInsert(container);
            if (container is GeographicArea)
            {
                return (GeographicArea)container;
            }
            return this.Document.NodeManager.FindByType<GeographicArea>(false).Except(oldGeographicAreas).FirstOrDefault();
        }

        /// <summary>
        /// Chooses the layer factory: point structures get the point factory, maps whose browse
        /// result names a custom factory type get an instance of that type, and all others,
        /// including a null structure, get the default factory.
        /// </summary>
        private static EMGeographicLayerFactory GetGeographicLayerFactoryFor(IGeographicStructure l)
        {
            // The null-conditional chain yields null when the structure, its physical layer or map
            // is missing, or when the map has no browse result.
            BrowseResult browseResult = (l?.PhysicalLayer?.PhysicalMap as IHasBrowseResult)?.GetBrowseResult();
            if (l is PointStructure)
            {
                return new EMPointStructureLogicalLayerFactory(l as PointStructure);
            }
            else if (browseResult?.customFactory == null)
            {
                return new EMGeographicLayerFactory();
            }
            else
            {
                // If the custom type does not derive from EMGeographicLayerFactory, the as-cast
                // returns null and the caller gets null.
                EMGeographicLayerFactory fac = Activator.CreateInstance(browseResult.customFactory) as EMGeographicLayerFactory;
                return fac;
            }
        }

        /// <summary>
        /// Initialisiert die wichtigsten Aggregationskomponenten mit Informationen und fügt diese ein
        /// </summary>
        /// <param name="scci"></param>
        /// <param name="createdComponents"></param>
        private void InsertLayers(
            StructureCommonCreationInfo scci,
            List<AggregationStructureComponent> createdComponents)
        {
            // Each name is looked up in the document; names that do not resolve to a
            // WindowlessContainer are skipped.
            foreach (string name in scci.InsertIntoMaps)
            {
                WindowlessContainer cont = Document.NodeManager.FindComponentByName(name) as WindowlessContainer;
                if (cont != null)
                {
                    // Null when the container is not a GeographicArea; ContainsLayerBasedOn then
                    // returns false, so the root layer is created when missing root layers are
                    // requested.
                    GeographicArea containerToUse = cont as GeographicArea;
                    if (createdComponents.Count > 0 && scci.InsertMissingRootLayers &&
                        !ContainsLayerBasedOn(containerToUse, createdComponents[0].RootLayer))
                    {
                        // Es soll automatisch ein übergeordneter Layer erstellt werden, wenn er nicht schon da ist...
                        try
                        {
                            EMGeographicLayerFactory fac = GetGeographicLayerFactoryFor(createdComponents[0].RootLayer);
                            string connectionString = createdComponents[0].RootLayer.PhysicalLayer.PhysicalMap.ConnectionString;
                            // Example: a map connection string "X" and a root layer ID 7 give
                            // "X;Layer=7", which tells the factory which layer of the map to
                            // create.
                            connectionString = String.Format("{0};Layer={1}", connectionString, createdComponents[0].RootLayer.PhysicalLayer.ID);
                            GeoFactoryLayerCreation_KeyColumnsÜbernehmen kopieKeySpaltenVor = new GeoFactoryLayerCreation_KeyColumnsÜbernehmen(createdComponents[0].RootLayer);
                            fac.ConnectionString = connectionString;
                            fac.Document = this.Document;
                            fac.AllowUI = false;
                            // The handler copies key columns from the root structure into the
                            // newly created layer; it is attached only around this one
                            // CreateAndInsert call.
                            fac.LayerCreated += kopieKeySpaltenVor.OnLayerCreated;
                            GeographicArea newContainer = this.CreateAndInsert(fac, cont, this.Document);
                            fac.LayerCreated -= kopieKeySpaltenVor.OnLayerCreated;
                            if (containerToUse == null && newContainer != null)
                            {
                                // When the named container was not an area, the area created for
                                // the root layer becomes the target for all later layers of this
                                // map.
                                cont = newContainer;
                                containerToUse = newContainer;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure creating the root layer is traced and the aggregation
                            // layers are still inserted.
                            TraceHelper.TraceError(ex, true);
                        }
                    }

                    // Works on a copy so lower structures added for this map do not leak into the
                    // list used for the next map.
                    List<AggregationStructureComponent> list = new List<AggregationStructureComponent>(createdComponents);
                    if (createdComponents.Count > 0 && scci.InsertMissingRootLayers)
                    {
                        // Falls bis jetzt nur ein Kartenlayer hinzugefuegt wurde und der darunterliegende nicht schon existiert, diesen hinzufuegen.
                        for (AggregationStructureComponent lowerStructureComp = createdComponents[0].BaseLayer as AggregationStructureComponent;
                            lowerStructureComp != null;
                            lowerStructureComp = lowerStructureComp.BaseLayer as AggregationStructureComponent)
                        {
                            if (!list.Contains(lowerStructureComp) && !ContainsLayerBasedOn(containerToUse, lowerStructureComp))
                            {
                                // Inserting at index 0 puts the lowest missing level first.
                                // Example: created [A, B], A based on X, X based on Y, neither
                                // shown in the map: the list becomes [Y, X, A, B].
                                list.Insert(0, lowerStructureComp);
                            }
                        }
                    }

                    for (int i = 0; i < list.Count; i++)
                    {
                        // One layer factory per structure, inserted bottom-up in list order, each
                        // asked to try establishing a coupling.
                        AggregationLayerFactory laF = new AggregationLayerFactory(list[i]) { TryEstablishKopplung = true, Document = Document };

                        GeographicArea newContainer = this.CreateAndInsert(laF, cont, this.Document);
                        if (containerToUse == null && newContainer != null)
                        {
                            cont = newContainer;
                            containerToUse = newContainer;
                        }
                    }
                }
            }
        }

        private static bool ContainsLayerBasedOn(GeographicArea ga, IGeographicStructure gs)
        {
            // A null area contains nothing, so the caller treats the layer as missing.
            if (ga == null)
            {
                return false;
            }
            foreach (GeographicLayer gl in ga.FindByType<GeographicLayer>(false))
            {
                // Layers are matched through BaseLayerComparer rather than reference identity.
                if (BaseLayerComparer.Instance.Equals(gl.LogicalLayer, gs))
                {
                    return true;
                }
            }
            return false;
        }

        private static IEnumerable<GeographicLayer> GetRootStructBasedLayers(EMDocument doc, StructureCommonCreationInfo commonCreationInfo)
        {
            // Keeps layers whose logical layer equals the root structure and whose area's name is
            // listed in InsertIntoMaps.
            return doc.NodeManager.FindByType<GeographicLayer>(false).Where(gl => gl.LogicalLayer.Equals(commonCreationInfo.RootStructure) && commonCreationInfo.InsertIntoMaps.Contains(gl.GeographicArea.Name));
        }

        /// <summary>
        /// Findet zur übergebenen AggregationStructure und zur übergebenen GeographicArea den dort erstellten
        /// GeographicLayer, dessen Flächenlayer auf der AggregationStructure basiert.
        /// </summary>
        /// <param name="ga">GeographicArea</param>
        /// <param name="ast">AggregationStructure</param>
        /// <returns>Flächenlayer</returns>
        public static GeographicLayer FindFlaechenlayer(GeographicArea ga, AggregationStructureComponent ast)
        {
            foreach (GeographicLayer gl in ga.FindByType<GeographicLayer>(false))
            {
                AggregationAreaLayer areaLayer = gl.LogicalLayer as AggregationAreaLayer;
                // Matching is by reference identity of the structure; the first matching layer is
                // returned, and null when the area has none.
                if (areaLayer != null && object.ReferenceEquals(areaLayer.Structure, ast))
                {
                    return gl;
                }
            }
            return null;
        }

        /// <summary>
        /// Property, in der die Superstruktur gemerkt wird, die erst zuletzt erzeugt wurde
        /// und alle Zwischenstrukturen mit überdeckt; diese wird für die atomare Initialisierung
        /// der Referenztabellen in der Aggregationstabellensicht verwendet
        /// </summary>
        public AggregationStructure SuperStructureForReferenceViews { get; set; }

        private bool _EqualsSuperStructureForReferenceViews(AggregationStructure ast)
        {
            // Reference identity only, so an equal but different structure object does not match.
            return object.ReferenceEquals(ast, this.SuperStructureForReferenceViews);
        }

        /// <summary>
        /// Richtigen Start der Stufe und dann Aufruf der eigentlich addView-Fkt. vornehmen
        /// </summary>
        /// <param name="commonCreationInfo"></param>
        /// <param name="createdComponents"></param>
        public void AddViewsDelayed(StructureCommonCreationInfo commonCreationInfo, List<AggregationStructureComponent> createdComponents)
        {
            // Forwards directly to AddViews with the same arguments.
            this.AddViews(commonCreationInfo, createdComponents);
        }

        private static void RemoveColumnProperty(SachdatenProperties sd, string colName)
        {
            // Iterates backwards so RemoveAt does not shift entries that have not been checked
            // yet; every column whose base name matches is removed, not just the first.
            for (int i = sd.ColumnProperties.Count - 1; i >= 0; i--)
            {
                if (sd.ColumnProperties[i].BaseColumnName == colName)
                {
                    sd.ColumnProperties.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Erzeugt (bzw. erweitert) die Basisdatentabelle der Grundebene der neuen Strukturen, mit den Zuordnungen der
        /// erzeugten Strukturen. Nichts geschieht, wenn keine Tabellen gewünscht sind.
        /// </summary>
        private void AddViews(StructureCommonCreationInfo commonCreationInfo, List<AggregationStructureComponent> createdComponents)
        {
            // Nothing happens without a creation info, with views switched off, or when no
            // structure was created.
            if (commonCreationInfo == null || !commonCreationInfo.CreateViews || createdComponents == null || createdComponents.Count == 0)
            {
                return;
            }
            // The table is built on the root structure, falling back to the base layer of the
            // first created level.
            IGeographicStructure gs = commonCreationInfo.RootStructure ?? createdComponents[0].BaseLayer;
            if (gs == null)
            {
                return;
            }
            // The predicate matches only structures created in this run, compared by reference.
            this.AddView(commonCreationInfo, gs, ast => createdComponents.Any(c => ReferenceEquals(c, ast)));
        }

        /// <summary>
        /// Zugehörige Basisdatentabelle erzeugen und ggf. Zusatzdaten und Zuordnungsinfos einfügen.
        /// </summary>
        /// <param name="commonCreationInfo">Die Struktur-Erzeugungsinfo</param>
        /// <param name="gs">Die Ebene, an der die Zuordnungstabelle erzeugt werden soll</param>
        /// <param name="filterInsertZuordnungen"></param>
        private void AddView(StructureCommonCreationInfo commonCreationInfo, IGeographicStructure gs, Predicate<AggregationStructure> filterInsertZuordnungen)
        {
            // Only the first existing base-data view of the structure is considered for merging.
            DynamicBasisdatenView bTableView = BasisdatenViewBinding.GetViewsForGeographicStructure(this.Document, gs).FirstOrDefault();
            SachdatenProperties.AutoGenerateColumnPropertiesModes mode = (commonCreationInfo.JoinOnlyNumericSachdaten) ? SachdatenProperties.AutoGenerateColumnPropertiesModes.NumericOnly : SachdatenProperties.AutoGenerateColumnPropertiesModes.All;
            // Sets a static default, so the chosen column mode also applies to SachdatenProperties
            // created later anywhere that use the default.
            SachdatenProperties.DefaultAutoGenerateColumnPropertiesModes = mode;
            // An existing view is extended only when merging is allowed; otherwise a new table is
            // created by command even if a view already exists.
            if (bTableView != null && commonCreationInfo.AllowMergeViews)
            {
                BasisdatenViewFactoryProperties props = bTableView.Properties;
                props.InsertZuordnungen = true;
                props.InsertZuordnungenRecursive = true;
                if (commonCreationInfo.JoinSachdaten != null)
                {
                    bool joined = false;
                    // Once a match on table name and key column is found, joined stays true for
                    // the rest of the loop.
                    foreach (SachdatenProperties item in props.Sachdaten) joined = joined || (item.SachdatenTableName == commonCreationInfo.JoinSachdaten.Name && item.SachdatenAggKeyColumn == commonCreationInfo.JoinSachdatenKeyColumn);

                    if (!joined)
                    {
                        SachdatenProperties newSD = new SachdatenProperties();
                        newSD.SachdatenTableName = commonCreationInfo.JoinSachdaten.Name;
                        newSD.SachdatenAggKeyColumn = commonCreationInfo.JoinSachdatenKeyColumn;
                        newSD.SetSachdatenBezug(Document, Commands.CommandCreateAggregatedTable.GetDefaultBezug(gs));
                        newSD.AutoGenerateColumnProperties(Document, mode);
                        // The join key column is removed from the generated columns of the joined
                        // table.
                        RemoveColumnProperty(newSD, commonCreationInfo.JoinSachdatenKeyColumn);
                        props.Sachdaten.Add(newSD);
                    }

                    // Reassigning the properties and calling RecreateDelayed happens only inside
                    // the join branch.
                    bTableView.Properties = props;
                    bTableView.RecreateDelayed();
                }
            }
            else
            {
                CommandCreateBasisdatentabelle command;
                // Without a join table a plain base-data table is created; with one, an aggregated
                // table carrying the joined Sachdaten.
                if (commonCreationInfo.JoinSachdaten == null)
                {
                    command = new CommandCreateBasisdatentabelle(gs, this.Document);
                }
                else
                {
                    CommandCreateAggregatedTable command2 = new CommandCreateAggregatedTable(gs, this.Document);
                    SachdatenProperties sRes;
                    sRes = new SachdatenProperties();
                    sRes.SachdatenTableName = commonCreationInfo.JoinSachdaten.Name;
                    sRes.SachdatenAggKeyColumn = commonCreationInfo.JoinSachdatenKeyColumn;
                    sRes.SetSachdatenBezug(Document, Commands.CommandCreateAggregatedTable.GetDefaultBezug(gs));
                    sRes.AutoGenerateColumnProperties(Document, mode);
                    RemoveColumnProperty(sRes, commonCreationInfo.JoinSachdatenKeyColumn);
                    command2.Properties.Sachdaten.Add(sRes);
                    command = command2;
                }
                command.Properties.InsertZuordnungen = true;
                command.Properties.InsertZuordnungenRecursive = true;
                // Assignments of all levels are inserted, but extra district data is not.
                command.Properties.InsertDistriktZusatzdaten = false;
                // Executes the command with a null argument and asserts that the returned task has
                // already completed.
                command.ExecuteAsync(null).AssertCompleted();
            }
        }

        /// <summary>
        /// Document, in das die Basisdatentabellen erzeugt werden sollen
        /// </summary>
        public EMDocument Document { get; set; }

        /// <summary>
        /// Ungepufferter Zugriff auf die AggregationStructures im Document
        /// </summary>
        public LTComponentCollection AggregationStructures
        {
            get
            {
                // Returns null without a document, so Create, which adds to this collection, needs
                // Document set first.
                if (this.Document != null)
                {
                    return this.Document.GetAggregationStructureManager().Items;
                }
                else
                {
                    return null;
                }
            }
        }

        private void LogTelemetry(StructureCommonCreationInfo commonCreationInfo)
        {
            // "Frei" for non-hierarchical key types; a hierarchical type reports
            // "HierarchischeVorgabe" when the root keys are hierarchical and "Hierarchisch"
            // otherwise.
            string keyType = "Frei";
            if (commonCreationInfo.KeyType == KeyTypes.Hierarchical && commonCreationInfo.RootKeysAreHierarchical)
            {
                keyType = "HierarchischeVorgabe";
            }
            else if (commonCreationInfo.KeyType == KeyTypes.Hierarchical)
            {
                keyType = "Hierarchisch";
            }

            Telemetry.LogAction("Gebietsstruktur", new Dictionary<string, string>{
                { "Stufen", commonCreationInfo.StructureCreationInfos.Count.ToString() },
                { "Grundtyp", commonCreationInfo.StructureType.ToString() },
                { "Geotyp", AggregationStructure.GetInheritedGeometryType(commonCreationInfo.RootStructure).ToString() },
                { "Schlüsselaufbau", keyType }});
        }
        private void LogTelemetry(StructureCreationInfo structureCreationInfo)
        {
            // Internal setup is logged as "Auto"; external setup logs the chosen access mode
            // instead.
            Telemetry.LogAction("Aggregatebene", new Dictionary<string, string>{
                { "DistriktInit", structureCreationInfo.UseInternalDistrictData ? "Auto" : structureCreationInfo.ExternalPropertyStoreAccessMode.ToString() },
                { "ReferenzInit", structureCreationInfo.UseInternalReference ? "Auto" : structureCreationInfo.ExternalReferenceAccessMode.ToString() },
                { "Mehrfachzuordnung", structureCreationInfo.UseMehrfachzuordnung ? "Ja" : "Nein" }});
        }

        /// <summary>
        /// The event args object is reused, so its ActionID stays the same for the whole run; each
        /// call sets Text, Percent and Finished.
        /// </summary>
        void RaiseProgressChanged(string s, float prozent, bool bFinished = false)
        {
            // Without an event object no args are created and cancellation is never checked.
            if (this.ProgressChanged == null) { return; }
            if (this.m_pea == null)
            {
                // The text passed here only matters for the first call of a run; each call
                // overwrites Text, Percent and Finished below.
                this.m_pea = new ProgressEventArgs(this, s);
            }
            this.m_pea.Text = s;
            this.m_pea.Percent = prozent;
            this.m_pea.Finished = bFinished;
            this.ProgressChanged.Fire(this, this.m_pea);
            // Cancellation is honoured only when AllowCancel is set: listeners get a final
            // Finished notification, then OperationCanceledException ends Create at whatever step
            // it had reached.
            if (this.AllowCancel && this.m_pea.Cancel)
            {
                this.m_pea.Finished = true;
                this.ProgressChanged.Fire(this, this.m_pea);
                throw new OperationCanceledException();
            }
            // Clearing after a finished report means the next report starts a new args object.
            if (this.m_pea.Finished)
            {
                this.m_pea = null;
            }
        }
        /// <summary>
        /// Event, über das der Fortschritt der Erstellung gemeldet wird
        /// </summary>
        public WeakEvent<ProgressEventHandler> ProgressChanged { get; set; }

        /// <summary>
        /// Each entry holds the data sources suspended by one call of SuspendAllDataSourceUndos, so
        /// nested suspend and resume calls stay paired.
        /// </summary>
        private Stack<List<EMDataSource>> m_suspendedDataSourceUndos = new Stack<List<EMDataSource>>();

        private void SuspendAllDataSourceUndos()
        {
            List<EMDataSource> lds = new List<EMDataSource>();
            // Suspends undo generation on every data source present at this moment; sources added
            // later are not affected.
            foreach (EMDataSource eds in this.Document.DataManager.FindByType<EMDataSource>(false))
            {
                eds.SuspendGenerateUndo();
                lds.Add(eds);
            }
            m_suspendedDataSourceUndos.Push(lds);
        }

        private void ResumeAllDataSourceUndos()
        {
            // Resumes exactly the sources of the most recent suspend; calling this without a
            // matching suspend makes Stack.Pop throw InvalidOperationException.
            List<EMDataSource> lds = m_suspendedDataSourceUndos.Pop();
            foreach (EMDataSource eds in lds)
            {
                eds.ResumeGenerateUndo();
            }
        }
    }
}
