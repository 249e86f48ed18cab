/*
 * Static helpers that link data tables to geographic targets: layers, logical layers, structures
 * and maps, addressed by key columns, lat/lon column pairs or address settings. The code reads
 * three registries on the document's RowStateManager and turns each valid entry into a typed
 * definition object. It also builds such definitions from geocoder components and back, adds them
 * to the registries, and opens the dialogs that create or edit them. Most definitions get a
 * LazyRowValuesMatchQualities provider whose delegate calls one of the GetMatchingQuality
 * overloads only when a quality is first requested. Several enumerations are lazy iterators, so
 * their work runs only when the caller enumerates.
 */
using System.Collections.Generic;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Easymap.Controls.Kopplung;
using static BriveVik.Easymap.App.DataManager.RowStateManager;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Components;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Easymap.Controls.Kopplung.EditController;
using System.Linq.Expressions;
using System;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.App.DataManager.EMRowState.SpecialUseColumns;
using BriveVik.Maps.Services.Geocoding.AdressGeocoding;
using System.Diagnostics.CodeAnalysis;

using System.Linq;
using BriveVik.Common.Comparison;

using BriveVik.Data.Common.Matching.MatchCalculator;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Geocoder.AnalysisGeocoder;
using BriveVik.Easymap.App.Geocoder.AnalysisGeocoder.Matching;
using BriveVik.Easymap.App.CalculatedData.GeocodeExpression.EditHelper;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.Kopplung.UI;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Providers.Components;
using BriveVik.WindowlessComponents.Special.Predefined.Matching;

namespace BriveVik.Easymap.App.Kopplung
{
    /// <summary>
    /// Hilfe zum Behandeln der Kopplung
    /// </summary>
    public static class KopplungHelper
    {
        /// <summary>
        /// Shared, static nesting counter for the IStructuralKopplungDefinition overload of
        /// GetMatchingQuality. It is above zero only while that overload is running. A nested call
        /// into the same overload then throws instead of recursing.
        /// </summary>
        private static int _inCommonGetMatchingQuality = 0;
        /// <summary>
        /// Returns true only when doc is non-null, at least one GridControl bound to GridControlUI
        /// exists, and NodeManager finds at least one GeographicLayer. If any of these is missing,
        /// the result is false.
        /// </summary>
        public static bool EnableKoppeln(EMDocument doc)
        {
            if (doc == null)
                return false;

            var tbls = doc.FindComponentsWithBinding(typeof(BriveVik.Easymap.Controls.GridControl.GridControl), typeof(GridControlUI));
            if (tbls.GetLength(0) == 0)
                return false;
            var layers = doc.NodeManager.FindByType<GeographicLayer>(false);
            if (layers.Count == 0)
                return false;
            return true;
        }
        /// <summary>
        /// Opens PageEditRowState inside one undo container. A SerializationUndo snapshot of the
        /// RowStateManager is saved and registered before the dialog can change anything, so the
        /// whole edit can be undone as one step.
        /// </summary>
        public static DialogResult ShowKopplungsDialog(EMDocument doc, object preselect)
        {
            doc.UndoManager.BeginContainer(Kopplung_Resources.EditKopplung);
            try
            {
                var su = new BriveVik.Undo.SerializationUndo(doc.RowStateManager);
                su.SaveUndoState();
                doc.UndoManager.AddUndo("", su);
                var rv = UI.PageEditRowState.ShowDialog(doc.Form, doc.RowStateManager);
                // On Cancel the container opened above is dropped, so the snapshot does not stay
                // as an empty undo step.
                if (rv == DialogResult.Cancel)
                    doc.UndoManager.CancelCurrentContainer();

                Services.Telemetry.LogAction(nameof(ShowKopplungsDialog));

                return rv;
            }
            finally
            {
                // Runs even when the dialog throws, so every BeginContainer above is matched by an
                // EndContainer.
                doc.UndoManager.EndContainer();
            }
        }
        /// <summary>
        /// Lazily yields each item of AggregationStructureManager that is not marked Deleted and
        /// implements IGeographicStructure. Other items are skipped without error.
        /// </summary>
        public static IEnumerable<IGeographicStructure> GetAllStructures(EMDocument doc)
        {
            foreach (ILTComponent structUntyped in doc.AggregationStructureManager.Items)
            {
                if (structUntyped.Deleted)
                    continue;

                IGeographicStructure struc = structUntyped as IGeographicStructure;
                if (struc != null)
                    yield return struc;
            }
        }
        /// <summary>
        /// Maps an Analysis to its AnalyseLayer so the layer, not the analysis, is offered. Any
        /// other component is returned unchanged.
        /// </summary>
        private static ILTComponent ToLayer(ILTComponent obj)
        {
            var analyse = obj as BriveVik.Maps.Analysis.Analysis;
            if (analyse != null)
                return analyse.AnalyseLayer;

            return obj;
        }

        /// <summary>
        /// Filter for GetLayers: a GeographicLayer passes only if CanSelectChilds is true, and a
        /// SelfDrawnAnalysisLayer always passes. Anything else is rejected.
        /// </summary>
        private static bool ShowLayer(ILTComponent obj)
        {
            var geoLayer = obj as GeographicLayer;
            if (geoLayer != null)
                return geoLayer.CanSelectChilds;

            if (obj is SelfDrawnAnalysisLayer)
                return true;

            return false;
        }

        /// <summary>
        /// Suche alle Geokodierbaren Layers in einem Dokument
        /// </summary>
        public static IEnumerable<ILTComponent> GetLayers(EMDocument doc)
        {
            // Each data source is first replaced by its layer via ToLayer and then filtered by
            // ShowLayer, so an analysis is kept only if its AnalyseLayer qualifies.
            IEnumerable<ILTComponent> rv1 = doc.DataSources
                .Select(ToLayer)
                .Where(ShowLayer);

            // Several data sources can lead to the same layer, for example an analysis and its own
            // layer. Distinct by key keeps only the first component for each key.
            var rs = rv1.Distinct(KeyPropertyComparer.Instance);
            return rs;
        }

        /// <summary>
        /// Resolves an object to a structure in this order: an IGeographicStructure is returned as
        /// is, a GeographicLayer gives its LogicalLayer, and a usable SelfDrawnAnalysisLayer is
        /// wrapped in a new AnalysisLayerWrapper. Anything else, including null, returns null.
        /// </summary>
        public static IGeographicStructure GetGeographicStructure(object obj)
        {
            if (obj is IGeographicStructure)
                return (IGeographicStructure) obj;

            GeographicLayer geographicLayer = obj as GeographicLayer;
            if (geographicLayer != null)
                return geographicLayer.LogicalLayer;

            SelfDrawnAnalysisLayer sal = obj as SelfDrawnAnalysisLayer;
            if (sal != null && BriveVik.Easymap.App.Kopplung.AnalysisLayer.AnalysisLayerWrapper.IsUsable(sal))
                return new BriveVik.Easymap.App.Kopplung.AnalysisLayer.AnalysisLayerWrapper(sal);

            return null;
        }
        /// <summary>
        /// Suche alle Geokodierbaren Layers und Structures in einem Dokument

        /// </summary>
        public static IEnumerable<IGeographicStructure> GetAllStructuresAndLogicalLayers(EMDocument doc)
        {
            // Structures are materialized first because the array is filtered and then combined
            // below.
            var ggs = GetAllStructures(doc).ToArray();

            // Layers that GetGeographicStructure cannot resolve give null and are dropped here.
            var ggsFromLayers = GetLayers(doc).Select(GetGeographicStructure).Where(_ => _.IsNotNull()).ToArray();

            // Collects the logical layers behind LogicalLayerComponentWrapper entries that also
            // appear, by key, among the structures derived from layers. The result is a lookup
            // keyed by those logical layer keys.
            var redundantBaseLayerComponents = ggs.OfType<LogicalLayerComponentWrapper>().Select(_l=>_l.LogicalLayer).Intersect(ggsFromLayers, KeyPropertyComparer.Instance).ToLookup(_ll=>_ll.Key());

            // Removes structures whose own key equals one of those logical layer keys, so they are
            // listed once, through their layer, and not twice.
            ggs = ggs.Where(_gs => !redundantBaseLayerComponents.Contains(_gs.Key())).ToArray();

           
            // Union compares with default equality, so equal keys can still remain. The following
            // Distinct by key keeps the first occurrence, and plain structures come before
            // layer-derived ones.
            var rv = ggs.Union(ggsFromLayers).Distinct(KeyPropertyComparer.Instance);
            return rv;
        }
        /// <summary>
        /// Sort key for the registration list: the Caption of the named object, or null when the
        /// name no longer resolves.
        /// </summary>
        private static string _TblCaption(EMDocument doc, string dsName)
        {
            ILTComponent obj = doc.FindNamedObject(dsName);
            if (obj == null)
                return null;

            return obj.Caption;
        }

        /// <summary>
        /// Dispatches on the runtime type to the matching private IsValid overload. Types other
        /// than the three handled here always count as invalid.
        /// </summary>
        public static bool IsValid(IStructuralKopplungDefinition iskd)
        {
            if (iskd is StructuralKopplungDefinition)
                return IsValid((StructuralKopplungDefinition)iskd);

            if (iskd is StructuralLatLonDefinition)
                return IsValid((StructuralLatLonDefinition)iskd);

            if (iskd is StructuralAdressDefinition)
                return IsValid((StructuralAdressDefinition)iskd);
            
            return false;
        }
        /// <summary>
        /// A component is valid only when it exists and is not flagged Deleted.
        /// </summary>
        private static bool IsValidComponent(ILTComponent cmp)
        {
            if (cmp == null)
                return false;
            if (cmp.Deleted)
                return false;
            return true;
        }
        /// <summary>
        /// Same rule for columns: non-null and not Deleted.
        /// </summary>
        private static bool IsValidColumn( Column c)
        {
            if (c == null)
                return false;
            if (c.Deleted)
                return false;
            return true;
        }
        /// <summary>
        /// Looks the column up by tag or name in the component's data source. A missing data
        /// source, column list or column makes it invalid.
        /// </summary>
        private static bool IsValidColumn(ILTComponent objDs, string colName)
        {
            IDataSource ds = objDs.ToDataSource();
            Column c = ds?.Columns?.FromTagOrName(colName);
            return IsValidColumn(c);
        }
        /// <summary>
        /// The key of SampleStructure identifies the target a registration points to. It is null
        /// when the definition or its structure is missing.
        /// </summary>
        public static string GeoKey(this StructuralKopplungDefinition ki)
        {
            if (ki == null || ki.SampleStructure == null)
                return null;
            //currently Layers get Ownership over their LogicalLayers. But maybe this wont stay
            BriveVik.Common.Logging.TraceHelper.Assert(!(ki is BriveVik.Easymap.Controls.Kopplung.MapBoundGeocoderDefinition mgcd)||mgcd.Layer?.Key() == ki.SampleStructure?.Key(),"SampleStructure in MapBoundGeocoderDefinition nicht synchronisiert !",false);
            // For a MapBoundGeocoderDefinition the assertion above expects Layer and
            // SampleStructure to share a key. The value returned is still the SampleStructure key.
            return ki.SampleStructure.Key();
        }
        /// <summary>
        /// Valid only when the data source and bound column are valid, a SampleStructure exists
        /// and, if it is a component, is not Deleted, and GeoKey gives a non-empty key.
        /// Null-conditional access makes a null definition simply invalid.
        /// </summary>
        private static bool IsValid(StructuralKopplungDefinition kd)
        {
            ILTComponent cmp = kd?.SampleStructure as ILTComponent;
            if (!IsValidComponent(kd?.DataSource))
                return false;
            if (!IsValidColumn(kd?.BoundColumn))
                return false;
            if (kd?.SampleStructure == null)
                return false;
            if (cmp != null && cmp.Deleted)
                return false;
            if (string.IsNullOrEmpty(GeoKey(kd)))
                return false;
            return true;
        }
        /// <summary>
        /// Public entry point. The context bundles the document with the hidden flag, and its
        /// structure lookups are filled lazily on first use.
        /// </summary>
        public static IEnumerable<StructuralKopplungDefinition> GetAllKopplungDefinitions(EMDocument doc, bool enumHidden = false, bool detectMatchingQuality = false)
        {
            SampleStructureContext ssc = new SampleStructureContext(doc, enumHidden);
            return InternalGetAllKopplungDefinitions(ssc, detectMatchingQuality);
        }
        /// <summary>
        /// Lazy iterator over RowStateManager.Register that turns each registration into a
        /// validated StructuralKopplungDefinition. Entries are skipped, not reported, when the
        /// named data source is missing or Deleted, cannot deliver data, or fails IsValid.
        /// </summary>
        private static IEnumerable<StructuralKopplungDefinition> InternalGetAllKopplungDefinitions(SampleStructureContext ssc, bool detectMatchingQuality = false)
        {
            EMDocument doc = ssc.Document;
            var enumHidden = ssc.EnumHidden;
            // Hidden entries are included only when enumHidden is true. The remaining entries are
            // ordered by the Caption of their data source.
            var regs = doc.RowStateManager.Register.Where(reg => !reg.Hidden | enumHidden).OrderBy(reg => _TblCaption(doc, reg.DataSourceName));
            // A fresh context is built here from the same document and flag, and its cached
            // structure lists serve every registration of this one enumeration.
            var sampleStructureCtx = new SampleStructureContext(doc, enumHidden);
            foreach (RegistrationEntry reg in regs)
            {
                StructuralKopplungDefinition rv = new StructuralKopplungDefinition();
                rv.DataSource = doc.FindNamedObject(reg.DataSourceName);
                if (rv.DataSource != null && !rv.DataSource.Deleted)
                {
                    IDataSource ds = rv.DataSource.ToDataSource();
                    if (ds?.CanGetData == true)
                    {
                        // The column is looked up by the registered name. The target is resolved
                        // from LayerKey through structures, then layers, then self-drawn analysis
                        // layers.
                        rv.BoundColumn = ds.Columns[reg.ColumnName];
                        rv.SampleStructure = sampleStructureCtx.GetSampleStructure(reg.LayerKey);

                        if (IsValid(rv))
                        {
                            // Tag keeps the source RegistrationEntry, so callers can find the
                            // registration a definition came from.
                            rv.Tag = reg;
                            if (detectMatchingQuality)
                                rv.MatchQualitiesProvider = new LazyRowValuesMatchQualities(
                                    delegate 
                                    {
                                        // Runs only when the quality is first asked for. It uses
                                        // rv and the document's MatchCalculator as they are at
                                        // that time.
                                        return GetMatchingQuality(rv, doc.MatchCalculator); 
                                    });
                            yield return rv;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// A lat/lon definition needs a valid data source and both columns present and not Deleted.
        /// </summary>
        private static bool IsValid(StructuralLatLonDefinition lld)
        {
            if (!IsValidComponent(lld?.DataSource))
                return false;
            if (!IsValidColumn( lld?.LatColumn))
                return false;
            if (!IsValidColumn( lld?.LonColumn))
                return false;
            return true;
        }
        /// <summary>
        /// Lazy iterator over LatLonColumnSetRegistry. Each entry must name an existing,
        /// non-deleted table, pass the registry's own check against the data source, and yield two
        /// valid columns. Otherwise it is skipped silently.
        /// </summary>
        public static IEnumerable<StructuralLatLonDefinition> GetAllLatLonColumnSets(EMDocument doc, bool detectMatchingQuality = false)
        {
            var regs = doc.RowStateManager.LatLonColumnSetRegistry.Select(reg => reg);
            foreach (var reg in regs)
            {
                StructuralLatLonDefinition rv = new StructuralLatLonDefinition();
                rv.DataSource = doc.FindNamedObject(reg.DataSourceName);
                if (rv.DataSource != null && !rv.DataSource.Deleted)
                {
                    IDataSource ds = rv.DataSource.ToDataSource();
                    if (ds != null && Easymap.App.DataManager.EMRowState.SpecialUseColumns.LatLonColumnSetExtensions.IsValid(reg,ds))
                    {
                        rv.LatColumn = ds.Columns[reg.LatColumnName];
                        rv.LonColumn = ds.Columns[reg.LonColumnName];

                        if (IsValid(rv))
                        {
                            if (detectMatchingQuality)
                                rv.MatchQualitiesProvider = new LazyRowValuesMatchQualities(
                                       delegate
                                       {
                                           return GetMatchingQuality(rv);
                                       });
                            yield return rv;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Address definitions need a valid data source and GeocodeSettings. After that, one usable
        /// column is enough: the check fails only when neither OrtCol nor PlzCol names a valid
        /// column.
        /// </summary>
        private static bool IsValid(StructuralAdressDefinition adrd)
        {
            if (!IsValidComponent(adrd?.DataSource))
                return false;
            // adrd cannot be null here, because IsValidComponent returned false above for a null
            // definition.
            if (adrd.GeocodeSettings == null)
                return false;
            if (!IsValidColumn(adrd?.DataSource, adrd.GeocodeSettings.OrtCol) && !IsValidColumn(adrd?.DataSource, adrd.GeocodeSettings.PlzCol))
                            return false;
            return true;
        }
        /// <summary>
        /// Lazy iterator over AdressColumnSetRegistry. Entries whose data source cannot be found,
        /// or whose settings fail IsValid for that source, are skipped.
        /// </summary>
        public static IEnumerable<StructuralAdressDefinition> GetAllAdressColumnSets(EMDocument doc, bool detectMatchingQuality = false)
        {
            var regs = doc.RowStateManager.AdressColumnSetRegistry.Select(reg => reg);
            foreach (AdressColumnSet reg in regs)
            {
                var ds = doc.FindNamedObject(reg.DataSourceName)?.ToDataSource();
                if (ds == null)
                    continue;
                // Overwrites the registry entry's settings with their external representation for
                // this data source. When that conversion gives null, the settings already stored
                // are kept.
                reg.GeocodeSettings = reg.GeocodeSettings?.GetExternalRepresenation(ds) ?? reg.GeocodeSettings;
                if (!reg.IsValid(ds))
                    continue;
                StructuralAdressDefinition rv = new StructuralAdressDefinition(reg.GeocodeSettings);
                rv.DataSource = doc.FindNamedObject(reg.DataSourceName);
           
                if (!IsValid(rv))
                    continue;
                if (detectMatchingQuality)
                    rv.MatchQualitiesProvider = new LazyRowValuesMatchQualities(
                                    delegate
                                    {
                                        return GetMatchingQuality(rv);
                                    });
                yield return rv;
            }
        }
        /// <summary>
        /// Only acts when the definition has a Map and both countries are known but differ. It then
        /// wraps the existing provider, so its quality is combined with Mittel by Min.
        /// </summary>
        public static void UpdateAdressGeocoderDefinitionQuality(AdressGeocoderDefinition kd, string countryIntendedFor)
        {
            if (kd?.Map == null)
                return;
            if (countryIntendedFor != null && kd.GeocodeSettings.DefaultCountry != null && countryIntendedFor != kd.GeocodeSettings.DefaultCountry)
            {
                // The current provider is captured before the property is replaced. The new
                // delegate reads the old quality and not itself.
                IRowValuesMatchQualitiesProvider current = ((StructuralAdressDefinition)kd).MatchQualitiesProvider;
                ((StructuralAdressDefinition)kd).MatchQualitiesProvider = new LazyRowValuesMatchQualities(
                                       delegate
                               {
                                   var rv = current.MatchQuality.Min(RowValuesMatchQualities.Mittel);
                                   return rv;
                               });
            }

        }
        /// <summary>
        /// Collects key-column, lat/lon and address definitions into one array. ToArray runs all
        /// three lazy iterators at once. Union drops only items that are equal by their own
        /// equality.
        /// </summary>
        public static IEnumerable<IStructuralKopplungDefinition> GetAllKopplungItems(EMDocument doc, bool enumHidden = false, bool detectMatchingQuality = false)
        {
            var bndcolsets = GetAllKopplungDefinitions(doc, enumHidden, detectMatchingQuality);
            var llcolsets = GetAllLatLonColumnSets(doc, detectMatchingQuality);
            var addrcolsets = GetAllAdressColumnSets(doc, detectMatchingQuality);
            return bndcolsets.Union<IStructuralKopplungDefinition>(llcolsets).Union(addrcolsets).ToArray();
        }
        /// <summary>
        /// Returns the first item that KopplungDefinitionEqualityComparer deems equal to rv, or
        /// null when none matches or the sequence is empty.
        /// </summary>
        public static IStructuralKopplungDefinition FindEqual(IStructuralKopplungDefinition rv,IEnumerable<IStructuralKopplungDefinition> rowValues)
        {
           return rowValues.Where(_rv=>KopplungDefinitionEqualityComparer.Instance.Equals(rv,_rv)).FirstOrDefault();
        }
        /// <summary>
        /// Swaps rv for an existing equal instance when one exists, so callers reuse that object.
        /// Without a match the argument comes back unchanged.
        /// </summary>
        public static IStructuralKopplungDefinition TryReplaceWithExistingEqual(IStructuralKopplungDefinition rv, IEnumerable<IStructuralKopplungDefinition> rowValues)
        {
            IStructuralKopplungDefinition r2 = (IStructuralKopplungDefinition) FindEqual(rv, rowValues);
            if (r2 != null)
                rv = r2;
            return rv;
        }
        /// <summary>
        /// Get the Matching-Quality between a StructuralKopplungDefinition and the SampleStructure.
        /// </summary>
        /// <param name="rv">A Match-Definition</param>
        /// <returns>A Match-Quality</returns>
        public static RowValuesMatchQualities GetMatchingQuality(StructuralKopplungDefinition rv,
            IMatchCalculator matchCalculator)
        {
            // Without a calculator no comparison is possible. The call asserts and reports
            // OhneWirkung instead of throwing.
            if (matchCalculator == null)
            {
                BriveVik.Common.Logging.TraceHelper.Assert(false,  "matchCalculator == null",false);
                return RowValuesMatchQualities.OhneWirkung;

            }
            MatchCalculationArgs calcArgs = new MatchCalculationArgs();
            calcArgs.SourceTable = rv.DataSource;
            calcArgs.SourceKeyColumnName = rv.BoundColumn?.Name;
            calcArgs.TargetTable = rv.SampleStructure;
            // QuickCalculation is set here, so the matcher runs in its quick mode; the call sits
            // behind a lazy provider and computes when a quality is first shown.
            calcArgs.QuickCalculation = true;
            MatchResult mr = matchCalculator.GetMatchResult(calcArgs);
            if (mr == null)
            {
                BriveVik.Common.Logging.TraceHelper.Assert(false,"matchCalculator == null",false);
                return RowValuesMatchQualities.OhneWirkung;
            }
            // Maps the traffic-light result: Ok gives Gut, Yellow gives Mittel, Red gives
            // Schlecht. Any other Ampel value falls through to OhneWirkung.
            switch (mr.Ampel)
            {
                case AmpelValues.Ok:
                    return RowValuesMatchQualities.Gut;
                case AmpelValues.Yellow:
                    return RowValuesMatchQualities.Mittel;
                case AmpelValues.Red:
                    return RowValuesMatchQualities.Schlecht;
            }
            return RowValuesMatchQualities.OhneWirkung;
        }
        /// <summary>
        /// Structural lat/lon sets have no map, so the check runs without a coordinate area.
        /// </summary>
        public static RowValuesMatchQualities GetMatchingQuality(StructuralLatLonDefinition slld)
        {
            var rv = InternalGetMatchingQuality(slld, null);
            return rv;
        }
        /// <summary>
        /// A lat/lon geocoder definition without a Map is rated Schlecht at once, without reading
        /// any rows.
        /// </summary>
        public static RowValuesMatchQualities GetMatchingQuality(LatLonGeocoderDefinition llgc)
        {
            GeographicArea ga = llgc.Map;
            if (ga == null)
                return RowValuesMatchQualities.Schlecht;
           var  rv = InternalGetMatchingQuality(llgc, ga);
           return rv;
        }
        /// <summary>
        /// Runs a LatLonMatchCalculator over the table's lat and lon columns, bounded by the map's
        /// CoveredGeographicArea when a map is given. A missing data source, or an error reported
        /// by the calculation, gives Schlecht.
        /// </summary>
        private static RowValuesMatchQualities InternalGetMatchingQuality(StructuralLatLonDefinition llgc, GeographicArea map)
        {
            var a = llgc.DataSource?.ToDataSource();
            if (a == null)
                return RowValuesMatchQualities.Schlecht;
            LatLonMatchCalculator cltc = new LatLonMatchCalculator();
            cltc.DataSource = a;
            cltc.LatColumnName = llgc.LatColumn?.Name;
            cltc.LonColumnName = llgc.LonColumn?.Name;
            cltc.ValidCoordinateArea = map?.CoveredGeographicArea;
            cltc.CombinedQualityMode = CombinedQualityModes.ReduceByOne;

            WindowlessComponents.Special.Predefined.Matching.LatLonMatchResult lmr = cltc.CalcMatch();
            RowValuesMatchQualities qual = RowValuesMatchQualities.Schlecht;
            if (!lmr.HasError)
            {
                // Without an error, the calculator's Quality value is converted by
                // KopplungDefinitionIconProvider.FromAmpelValue.
                qual = KopplungDefinitionIconProvider.FromAmpelValue(lmr.Quality);
            }
            return qual;
        }

        /// <summary>
        /// Two-stage rating. Unless the definition is in state Intended, the row inspection runs
        /// first and its answer wins when it is not OhneWirkung. Otherwise the column rate from
        /// GeocodeSettingsHelper decides.
        /// </summary>
        public static RowValuesMatchQualities GetMatchingQuality(StructuralAdressDefinition adrd)
        {
            try
            {
                //Entweder kommt die Bewertung von Aussen
                if (adrd.State != ItemStates.Intended)
                {
                    var quality = GetMatchingQualityByInspection(adrd);
                    if (quality != RowValuesMatchQualities.OhneWirkung)
                        return quality;
                }
                //Oder wir fragen selber die Spalten ab
                var a = adrd.DataSource?.ToDataSource();
                if (a == null || adrd.GeocodeSettings == null)
                    return RowValuesMatchQualities.OhneWirkung;
                // Rate thresholds: above 90 gives Gut, below 50 gives Schlecht, and 50 to 90
                // inclusive gives Mittel. For example, 91 gives Gut, 90 gives Mittel, 50 gives
                // Mittel and 49 gives Schlecht.
                int rate = GeocodeSettingsHelper.Rate(a,adrd.GeocodeSettings);
                if (rate > 90)
                    return RowValuesMatchQualities.Gut;
                if (rate < 50)
                    return RowValuesMatchQualities.Schlecht;
                return RowValuesMatchQualities.Mittel;
            }
            catch (Exception ex)
            {
                // Any exception during rating is traced and reported, and the definition is then
                // rated OhneWirkung, so one failing table does not stop the caller.
                BriveVik.Common.Logging.TraceHelper.TraceAndReportError(ex);
                return RowValuesMatchQualities.OhneWirkung;
            }
        }
        /// <summary>
        /// Checks the address settings against table rows, with MaxCheckedRows set to 10. A null
        /// result maps to OhneWirkung, which makes the caller fall back to the column rate.
        /// </summary>
        public static RowValuesMatchQualities GetMatchingQualityByInspection(
            StructuralAdressDefinition adrd)
        {
            GeocoderSettingsMatching cm = new GeocoderSettingsMatching();
            cm.DataSource = adrd.DataSource;
            cm.GeocodeSettings = adrd.GeocodeSettings;
            cm.MaxCheckedRows = 10;
            GeocoderSettingsMatchingResult mr = cm.CalcMatching();
            if (mr == null)
                return RowValuesMatchQualities.OhneWirkung;
            return mr.GetRowValuesMatchQuality();
        }

        /// <summary>
        /// Type dispatch for any definition, guarded by the shared counter: a second entry while
        /// one call is still active throws StackOverflowException. The decrement in finally runs on
        /// every exit, including thrown exceptions.
        /// </summary>
        public static RowValuesMatchQualities GetMatchingQuality(IStructuralKopplungDefinition rv,
            IMatchCalculator matchCalculator)
        {
            if (_inCommonGetMatchingQuality > 0)
                throw new StackOverflowException("Reentranter Aufruf von GetMatchingQuality");
            _inCommonGetMatchingQuality++;
            try
            {
                if (rv is StructuralKopplungDefinition)
                    return GetMatchingQuality((StructuralKopplungDefinition)rv, matchCalculator);
                if (rv is StructuralLatLonDefinition)
                    return GetMatchingQuality((StructuralLatLonDefinition)rv);
                if (rv is StructuralAdressDefinition)
                    return GetMatchingQuality((StructuralAdressDefinition)rv);

                // Definition types other than the three handled above are rejected with
                // ArgumentOutOfRangeException.
                throw new ArgumentOutOfRangeException(nameof(rv));
            }
            finally
            {
                _inCommonGetMatchingQuality--;
            }
        }

        /// <summary>
        /// Registers a definition in the registry that matches its type. Key-column definitions go
        /// into Register, and lat/lon and address definitions are passed to the column-set updaters
        /// of their expressions.
        /// </summary>
        public static void AddKopplung(EMDocument doc, IStructuralKopplungDefinition ki)
        {
            if (ki is StructuralKopplungDefinition)
            {
                StructuralKopplungDefinition kd = (StructuralKopplungDefinition)ki;
                RegistrationEntry entry = CreateKopplung(kd);
                if (entry != null)
                {
                    // An entry without a LayerKey is never stored, and an entry that Register.Find
                    // already finds is not added again, so repeated calls create no duplicates.
                    if (entry.LayerKey != null)
                    {
                        if (doc.RowStateManager.Register.Find(entry).IsEmpty())
                            doc.RowStateManager.Register.Add(entry);
                    }
                }
            }
            if (ki is StructuralLatLonDefinition)
            {
                StructuralLatLonDefinition kd = (StructuralLatLonDefinition)ki;
                Easymap.App.CalculatedData.TransformExpression.TransformExpression.UpdateLatLonColumnSet(doc,
                                                                                                          kd.DataSource as
                                                                                                          ILTComponent,
                                                                                                          kd.LatColumn?.Name,
                                                                                                          kd.LonColumn?.Name);
            }
            if (ki is StructuralAdressDefinition)
            {
                StructuralAdressDefinition kd = (StructuralAdressDefinition)ki;
                Easymap.App.CalculatedData.GeocodeExpression.GeocodeExpression.UpdateAdressColumnSet(doc, kd.DataSource as ILTComponent, kd.GeocodeSettings);
            }
        }
        /// <summary>
        /// Builds a structural definition from a geocoder with type AnalysisTable and registers it.
        /// Any null argument, or a geocoder type FromGeocoderStructural cannot map, leaves the
        /// document unchanged.
        /// </summary>
        public static void AddKopplung(EMDocument doc, ILTComponent dataSource, IGeocoderComponent geocoder)
        {
            if (doc == null || dataSource == null || geocoder == null)
                return;
            IStructuralKopplungDefinition skd = FromGeocoderStructural(geocoder, dataSource, KopplungTypes.AnalysisTable, doc?.MatchCalculator);
            if (skd != null)
                AddKopplung(doc, skd);
        }    
        /// <summary>
        /// Rewrites an existing registration to rv's key, table name and column name, then sets
        /// entry.DataSource to null. When any of the three values is missing, the entry is left as
        /// it was.
        /// </summary>
        public static void UpdateKopplung(StructuralKopplungDefinition rv, RegistrationEntry entry)
        {
            string newKey = rv?.GeoKey();
            if (newKey == null || rv.DataSource == null || rv.BoundColumn == null)
                return;
            entry.ReplaceSettings(newKey, rv.DataSource.Name, rv.BoundColumn.Name);
            entry.DataSource = null;
        }
        /// <summary>
        /// Builds a new RegistrationEntry from key, table name and column name. It returns null
        /// when any of them is missing, which AddKopplung treats as nothing to add.
        /// </summary>
        public static RegistrationEntry CreateKopplung(StructuralKopplungDefinition rv)
        {
            string newKey = rv?.GeoKey();
            if (newKey == null || rv.DataSource == null || rv.BoundColumn== null)
                return null;
            RegistrationEntry entry = new RegistrationEntry(newKey, rv.DataSource.Name, rv.BoundColumn.Name);
            return entry;
        }

        /// <summary>
        /// Ermittelt alle geocodierbaren Layer aus dem Dokument.
        /// </summary>
        /// <returns>Eine Auflistung aller Layer</returns>
        public static IEnumerable<IGeocoderKopplungDefinition> GetAllKopplungDefinitions(EMDocument doc, Predicate<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer> layerFilter, bool detectMatchQuality)
        {
            // Enumerates document layers, optionally narrowed by layerFilter, and pairs each with
            // the registrations that point to it. The result is MapBoundGeocoderDefinition
            // objects.
            IEnumerable<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer> gla = doc.NodeManager.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(false);
            if (layerFilter != null)
                gla = gla.Where(_gl => layerFilter(_gl));
            // One context with enumHidden set is shared by every layer below, so structures and
            // layers are collected once, and hidden registrations are included.
            var sampleStructureCtx = new SampleStructureContext(doc, enumHidden: true);
            foreach (GeographicLayer gl in gla)
            {
                // Registrations are enumerated again for every layer. Only those whose GeoKey
                // equals the layer key are kept. For example, with three layers and one
                // registration keyed to the second layer, exactly one definition is yielded.
                foreach (StructuralKopplungDefinition rv in InternalGetAllKopplungDefinitions(sampleStructureCtx, detectMatchQuality))
                {
                    if (rv.GeoKey() != gl.Key())
                        continue;
                    MapBoundGeocoderDefinition mgcs = new MapBoundGeocoderDefinition();
                    mgcs.DataSource = rv.DataSource;
                    mgcs.BoundColumn = rv.BoundColumn;
                    mgcs.Layer = gl;
                    // The provider is handed over from the structural definition, so it exists
                    // only when detectMatchQuality produced one there.
                    mgcs.MatchQualitiesProvider = rv.MatchQualitiesProvider;
                    yield return mgcs;
                }
            }
        }

        /// <summary>
        /// Cross product of maps and lat/lon column sets: each map, optionally filtered by
        /// mapFilter, is paired with every registered set. Two maps and three sets give six
        /// definitions.
        /// </summary>
        public static IEnumerable<IGeocoderKopplungDefinition> GetAllLatLonColumnSets(EMDocument doc, Predicate < WindowlessComponents.Special.Predefined.GeographicArea> mapFilter, bool detectMatchQuality)
        {

            IEnumerable<GeographicArea> gla = doc.NodeManager.FindByType<GeographicArea>(false).Cast<GeographicArea >();
            if (mapFilter != null)
                gla = gla.Where(_gl => mapFilter(_gl));
            foreach (var ga in gla)
            {
                foreach (StructuralLatLonDefinition rv in GetAllLatLonColumnSets(doc, false))
                {
                    LatLonGeocoderDefinition llgd = new LatLonGeocoderDefinition();
                    llgd.DataSource = rv.DataSource;
                    llgd.LatColumn = rv.LatColumn;
                    llgd.LonColumn = rv.LonColumn;
                    llgd.Map = ga;
                    // Each pair gets its own lazy provider, because the rating depends on the
                    // paired map's covered area.
                    llgd.MatchQualitiesProvider = new LazyRowValuesMatchQualities(
                           delegate
                           {
                               return GetMatchingQuality(llgd);
                           });
                    yield return llgd;
                }
            }
        }

        /// <summary>
        /// Same cross product for address column sets: each map, optionally filtered, is paired
        /// with every registered address set. The settings of each set are passed to the new
        /// AdressGeocoderDefinition.
        /// </summary>
        public static IEnumerable<IGeocoderKopplungDefinition> GetAllAdressGeocodeColumnSets(EMDocument doc, Predicate<WindowlessComponents.Special.Predefined.GeographicArea> mapFilter, bool detectMatchQuality)
        {

            IEnumerable<GeographicArea> gla = doc.NodeManager.FindByType<GeographicArea>(false).Cast<GeographicArea>();
            if (mapFilter != null)
                gla = gla.Where(_gl => mapFilter(_gl));
            foreach (var ga in gla)
            {
                foreach (StructuralAdressDefinition rv in GetAllAdressColumnSets(doc, false))
                {         
                    AdressGeocoderDefinition llgd = new AdressGeocoderDefinition(rv.GeocodeSettings);
                    llgd.DataSource = rv.DataSource;
                    llgd.Map = ga;
                    llgd.MatchQualitiesProvider = new LazyRowValuesMatchQualities(
                           delegate
                               {
                                   return GetMatchingQuality(llgd);
                               });
                    yield return llgd;
                }
            }
        }
        /// <summary>
        /// Shows a single-page wizard to pick a table and geocoder and returns the resulting
        /// definition. Cancel, a missing table or a missing geocoder returns null. With forcedTable
        /// set, only that table is offered, and a current setting preselects its geocoder and map.
        /// </summary>
        public static IStructuralKopplungDefinition ShowAddKopplungUI(IWin32Window parent, IEMEditingController editController, IStructuralKopplungDefinition currentSetting, ILTComponent forcedTable, string dlgCaption, string dlgDescription)
        {
            WizardDialog dlg = new WizardDialog();
            dlg.UsePageCaptionAsTitle = true;
            dlg.Caption = dlgCaption;
            dlg.ApplyPageCaption = false;
            dlg.Description = dlgDescription;
            dlg.ApplyPageDescription = false;
            dlg.ApplyPageImage = false;
            dlg.CaptionXamlImageDefinition = BriveVik.Common.Resources.TabelleKarteKoppeln;
            dlg.SetHelpProvider("Dialog_KopplungsdefinitionErstellen");
            dlg.WizardMode = WizardModes.Dialog;
            PageAddKopplung page = new PageAddKopplung();
            page.EnableAdressGeocoder();
            page.ForcedTable = forcedTable;
            if (forcedTable == null)
                page.AnalysisEditingController = editController;
            else
            {
                var flt = new FilteredEditingController(editController);
                // The filtered controller lets only the forced table through to the page.
                flt.TableFilter = _f => _f == forcedTable;
                page.AnalysisEditingController = flt;
            }
            page.GeocoderChooser.SortGeocoderTypes(GeocoderTypeComparer.Instance);
            // The edit controller's type decides the result kind after the dialog. None leads to a
            // map-bound definition from FromGeocoder, and any other value to a structural one.
            var kt = editController?.KopplungController?.KopplungType ?? default;
            if (currentSetting != null)
            {
                if (currentSetting is AdressGeocoderDefinition rd)
                {
                    var copy = rd.Clone();//Don't change the UseCache_settings down the road
                    currentSetting = copy;
                }
                
                // The preselected geocoder is rebuilt from the current setting, using the clone
                // for address definitions.
                page.GeocoderChooser.Geocoder = GetGeocoder(currentSetting);
                var ga = currentSetting.GetMap();
                if (ga != null)
                    page.GeocoderChooser.SetAssociatedMap(currentSetting.GetMap());
                else
                    BriveVik.Common.Logging.TraceHelper.Assert(page.AnalysisEditingController.KopplungController.KopplungType != KopplungTypes.None);
            }
            // Starts by allowing every geocoder type. The allowed range of the controller may then
            // narrow it to MapObjectGeocoder only, or to everything except it.
            Predicate<Type> allowedGeocoderTypes = _t => true;
            var allowedKopplungTypes = editController.KopplungController.GetAllowedKopplungTypes();
            if (allowedKopplungTypes == AnalyseGeocoderDefinitionRanges.OnlyMapGeocoders)
                allowedGeocoderTypes = _gt => _gt.MatchType(typeof(BriveVik.Maps.Analysis.Recordbased.Geocoder.MapObjectGeocoder));
            if (allowedKopplungTypes == AnalyseGeocoderDefinitionRanges.NoMapGeocoders)
                allowedGeocoderTypes = _gt => !_gt.MatchType(typeof(BriveVik.Maps.Analysis.Recordbased.Geocoder.MapObjectGeocoder));
            if (forcedTable != null && !GeocoderConversion.CanAddColumns(forcedTable))
            {
                // The previous predicate is copied into a local first. The new lambda calls that
                // copy and not itself, and additionally drops AdressGeocoder when the forced table
                // cannot take added columns.
                Predicate<Type> currentAllowedGeocoderTypes = allowedGeocoderTypes;
                allowedGeocoderTypes = _gt => currentAllowedGeocoderTypes(_gt) && !_gt.MatchType(typeof(AdressGeocoder));
            }
            page.GeocoderChooser.AllowedGeocoderTypes = allowedGeocoderTypes;
            dlg.Pages.Add(page);
            if (dlg.ShowDialog(parent) != DialogResult.OK)
                return null;
            ILTComponent table = page.GeocoderChooser.Table as ILTComponent;
            if (table == null)
                return null;
            IGeocoderComponent gc = page.GeocoderChooser.Geocoder;
            if (gc == null)
                return null;

            IStructuralKopplungDefinition rv = null;
            // KopplungTypes.None has to go through FromGeocoder, because FromGeocoderStructural
            // throws NotSupportedException for that value.
            if (kt == KopplungTypes.None)
                rv = FromGeocoder(gc, table, page.GeocoderChooser.GetAssociatedMap(), page.AnalysisEditingController.MatchCalculator);
            else
                rv = FromGeocoderStructural(gc, table, kt, page.AnalysisEditingController.MatchCalculator);

                BriveVik.Common.Logging.TraceHelper.Assert( rv != null);
                return rv;
        }
        /// <summary>
        /// Wählt für die angegebene Kopplungsdefinition den passenden Geocoder aus.
        /// </summary>
        public static IGeocoderComponent GetGeocoder(IStructuralKopplungDefinition kopplungDefinition)
        {
            if (kopplungDefinition == null)
                return null; 
            MapBoundGeocoderDefinition mogcs = kopplungDefinition as MapBoundGeocoderDefinition;
            if (mogcs != null)
            {
                MapObjectGeocoder rv = new MapObjectGeocoder();
                rv.Layer = mogcs.Layer;
                // A MapBoundGeocoderDefinition here is expected to carry a BoundColumn, and its
                // Name becomes the geocoder's key field.
                rv.m_FieldKey = ((StructuralKopplungDefinition)mogcs).BoundColumn.Name;
                return rv;
            }
            StructuralKopplungDefinition kd = kopplungDefinition as StructuralKopplungDefinition;
            if (kd != null)
            {
                LogicalElementGeocoder leg = new LogicalElementGeocoder();
                leg.Struktur = kd.SampleStructure;
                leg.m_FieldKey = kd.BoundColumn.Name;
                return leg;
            }
            StructuralLatLonDefinition llgcs = kopplungDefinition as StructuralLatLonDefinition;
            if (llgcs != null)
            {
                LatLonGeocoder llgc = new LatLonGeocoder();
                llgc.m_FieldLat = llgcs.LatColumn?.Name;
                llgc.m_FieldLon = llgcs.LonColumn?.Name;
                return llgc;
            }
            StructuralAdressDefinition adrDef = kopplungDefinition as StructuralAdressDefinition;
            if (adrDef != null)
            {
                AdressGeocoder llgc = new AdressGeocoder();
                llgc.GeocodeSettings = adrDef.GeocodeSettings;
                return llgc;
            }
            // A non-null definition of any other type throws ArgumentException. A null definition
            // returns null above.
            throw new ArgumentException();
        }
        /// <summary>
        /// Builds the map-related definition for a geocoder. MapObjectGeocoder gives a
        /// MapBoundGeocoderDefinition, LatLonGeocoder a LatLonGeocoderDefinition with map, and
        /// AdressGeocoder an AdressGeocoderDefinition with map. Any other type, or a null geocoder,
        /// gives null.
        /// </summary>
        public static IGeocoderKopplungDefinition FromGeocoder(IGeocoderComponent gc,
                                                               ILTComponent dataSource,
                                                               GeographicArea map,
                                                               IMatchCalculator matchCalculator)
        {
            if (gc == null)
                return null;
            var mapgc = gc as MapObjectGeocoder;
            var llgc = gc as LatLonGeocoder;
            var adrgc = gc as AdressGeocoder;
            if (mapgc != null)
            {
                MapBoundGeocoderDefinition mogcs = new MapBoundGeocoderDefinition();
                {
                    mogcs.DataSource = dataSource;
                    // Columns are resolved by the geocoder's stored field name against the table's
                    // data source. A missing table or unknown name leaves the column null without
                    // throwing.
                    mogcs.BoundColumn =
                        dataSource?.ToDataSource()?.Columns[mapgc .m_FieldKey];
                    mogcs.Layer = mapgc.Layer;

                    // The lazy delegate captures mogcs and matchCalculator, so the quality is
                    // computed later against this definition as it is then.
                    mogcs.MatchQualitiesProvider = new LazyRowValuesMatchQualities(
                           delegate
                               {
                                   return GetMatchingQuality(mogcs, matchCalculator);
                               });
                }
                return mogcs;
            }
            if (llgc != null)
            {
                LatLonGeocoderDefinition llgcs = new LatLonGeocoderDefinition();
                {
                    llgcs.DataSource = dataSource;
                    llgcs.LatColumn = dataSource?.ToDataSource()?.Columns[llgc.m_FieldLat];
                    llgcs.LonColumn =  dataSource?.ToDataSource()?.Columns[llgc.m_FieldLon];
                    llgcs.Map = map;
                    llgcs.MatchQualitiesProvider = new LazyRowValuesMatchQualities(
                           delegate
                               {
                                   return GetMatchingQuality(llgcs);
                               });
                }
                return llgcs;
            }
            if (adrgc != null)
            {
                AdressGeocoderDefinition adrDef = new AdressGeocoderDefinition(adrgc.GeocodeSettings);
                adrDef.DataSource =
                    dataSource;
                adrDef.Map = map;
                adrDef.MatchQualitiesProvider = new LazyRowValuesMatchQualities(
                       delegate
                           {
                               return GetMatchingQuality(adrDef);
                           });
                return adrDef;
            }
            return null;
        }
        /// <summary>
        /// Builds the structural, map-independent definition for a geocoder. KopplungTypes.None is
        /// not supported and throws. A null geocoder or an unknown geocoder type gives null.
        /// </summary>
        public static IStructuralKopplungDefinition FromGeocoderStructural(IGeocoderComponent gc,
                                                                           ILTComponent dataSource,
                                                                           KopplungTypes kopplungType,
                                                                           IMatchCalculator matchCalculator)
        {
            if (kopplungType == KopplungTypes.None)
                throw new NotSupportedException();
            if (gc == null)
                return null;
            var mapgc = gc as MapObjectGeocoder;
            var llgc = gc as LatLonGeocoder;
            var adrgc = gc as AdressGeocoder;
            var leg = gc as LogicalElementGeocoder;
            if (mapgc != null)
            {
                // For AnalysisLayer the map-bound form is produced instead, with no map.
                if (kopplungType == KopplungTypes.AnalysisLayer)
                    return FromGeocoder(gc, dataSource, null, matchCalculator);
                {
                    StructuralKopplungDefinition mogcs = new StructuralKopplungDefinition();
                    {
                        mogcs.DataSource = dataSource;
                        mogcs.BoundColumn =
                            dataSource?.ToDataSource()?.Columns[mapgc.m_FieldKey];
                        // Otherwise the target is the logical layer behind the geocoder's layer,
                        // so the definition keys on the structure and not on the map layer.
                        mogcs.SampleStructure = mapgc.Layer.LogicalLayer;

                        mogcs.MatchQualitiesProvider = new LazyRowValuesMatchQualities(
                               delegate
                                   {
                                       return GetMatchingQuality(mogcs, matchCalculator);
                                   });
                    }
                    return mogcs;
                }
            }
            if (leg != null)
            {
                StructuralKopplungDefinition mogcs = new StructuralKopplungDefinition();
                {
                    mogcs.DataSource = dataSource;
                    mogcs.BoundColumn =
                        dataSource?.ToDataSource()?.Columns[leg.m_FieldKey];
                    // A LogicalElementGeocoder already names its structure through Struktur, which
                    // is used as the target directly.
                    mogcs.SampleStructure = leg.Struktur;

                    mogcs.MatchQualitiesProvider = new LazyRowValuesMatchQualities(
                           delegate
                               {
                                   return GetMatchingQuality(mogcs, matchCalculator);
                               });
                }
                return mogcs;
            }
            if (llgc != null)
            {
                // The structural lat/lon form carries only the two columns, with no map. Its
                // quality is therefore computed without a coordinate area.
                StructuralLatLonDefinition llgcs = new StructuralLatLonDefinition();
                {
                    llgcs.DataSource = dataSource;
                    llgcs.LatColumn = dataSource?.ToDataSource()?.Columns[llgc.m_FieldLat];
                    llgcs.LonColumn =  dataSource?.ToDataSource()?.Columns[llgc.m_FieldLon];
                    llgcs.MatchQualitiesProvider = new LazyRowValuesMatchQualities(
                           delegate
                               {
                                   return GetMatchingQuality(llgcs);
                               });
                }
                return llgcs;
            }
            if (adrgc != null)
            {
                // The address definition takes over the geocoder's settings and the table. No map
                // is stored.
                StructuralAdressDefinition adrDef = new StructuralAdressDefinition(adrgc.GeocodeSettings);
                adrDef.DataSource =
                    dataSource;
                adrDef.MatchQualitiesProvider = new LazyRowValuesMatchQualities(
                       delegate
                           {
                               return GetMatchingQuality(adrDef);
                           });
                return adrDef;
            }
            return null;
        }

        /// <summary>
        /// Per-enumeration cache that resolves a registration's key to its target structure. The
        /// three arrays stay null until the first GetSampleStructure call fills them from the
        /// document, and are then reused.
        /// </summary>
        private class SampleStructureContext
        {
            private IGeographicStructure[] _geoStructures;
            private GeographicLayer[] _layers;
            private IAnalysisLayer[] _analysisLayers;
            public SampleStructureContext(EMDocument doc, bool enumHidden)
            {
                this.Document = doc;
                EnumHidden = enumHidden;
            }
            public EMDocument Document { get; set; }
            public bool EnumHidden { get; set; }

            /// <summary>
            /// Fills each cache only while it is still null. Structures come from GetAllStructures,
            /// and both layer arrays come from GetLayers, split by type.
            /// </summary>
            private void CheckInitialize()
            {
                if (_geoStructures == null)
                    _geoStructures = GetAllStructures(this.Document).ToArray();
                if (_layers == null)
                    _layers = GetLayers(this.Document).OfType<GeographicLayer>().ToArray();
                if (_analysisLayers == null)
                    _analysisLayers = GetLayers(this.Document).OfType<IAnalysisLayer>().ToArray();
            }
            /// <summary>
            /// Search order for a key: structures first, then geographic layers, returning their
            /// LogicalLayer, then self-drawn analysis layers, wrapped only if
            /// AnalysisLayerWrapper.IsUsable accepts them. Returns null when nothing matches.
            /// </summary>
            public IGeographicStructure GetSampleStructure(string geoKey)
            {
                CheckInitialize();
                IGeographicStructure optGs = _geoStructures.Where(_gs => _gs.Key() == geoKey).FirstOrDefault();
                if (optGs != null)
                    return optGs;
                GeographicLayer optLayer = _layers.Where(_gl => _gl.Key() == geoKey).FirstOrDefault();
                if (optLayer != null)
                {
                    // A layer found by key is expected to have a logical layer with the same key,
                    // as GeoKey also assumes.
                    BriveVik.Common.Logging.TraceHelper.Assert(optLayer.LogicalLayer.Key() == geoKey,false);
                    return optLayer.LogicalLayer;
                }

                IAnalysisLayer optAnalysesLayer = _analysisLayers.Where(_gs => _gs.Key() == geoKey && _gs is SelfDrawnAnalysisLayer).FirstOrDefault();
                if (optAnalysesLayer != null && BriveVik.Easymap.App.Kopplung.AnalysisLayer.AnalysisLayerWrapper.IsUsable(optAnalysesLayer))
                {
                    var rv = new BriveVik.Easymap.App.Kopplung.AnalysisLayer.AnalysisLayerWrapper(optAnalysesLayer);
                    return rv;
                }
                return null;
            }
        }
        /// <summary>
        /// Sortierung der Geocoder-Definitionen im UI
        /// </summary>
        private class GeocoderTypeComparer : IComparer<Type>
        {
            /// <summary>
            /// Shared single instance, since the comparer holds no state.
            /// </summary>
            public static GeocoderTypeComparer Instance { get; private set; } = new GeocoderTypeComparer();

            public int Compare(Type x, Type y)
            {
                // Compares ranks only. For example, comparing MapObjectGeocoder with
                // AdressGeocoder compares 30 with 10, gives a positive value, and places
                // AdressGeocoder first.
                int rv = GetGeocoderTypeRank(x).CompareTo(GetGeocoderTypeRank(y));
                return rv;
            }

            /// <summary>
            /// Fixed ranks: AdressGeocoder 10, LatLonGeocoder 20, MapObjectGeocoder 30. Any other
            /// type triggers an assertion and is ranked 40, after the three known ones.
            /// </summary>
            private static int GetGeocoderTypeRank(Type x)
            {
                if (x == typeof(AdressGeocoder))
                    return 10;
                if (x == typeof(LatLonGeocoder))
                    return 20;
                if (x == typeof(MapObjectGeocoder))
                    return 30;
                BriveVik.Common.Logging.TraceHelper.Assert(false);
                return 40;
            }
        }
    }
}
