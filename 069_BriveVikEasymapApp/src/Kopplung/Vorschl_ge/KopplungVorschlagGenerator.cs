/*
 * Generates coupling suggestions for the editing controller and returns them. It reads the
 * controller's existing row values, optionally narrowed to one data source and one map. For each
 * definition kind that is still missing, it asks a KopplungVorschlagHelper for candidates.
 * Candidates that pass the quality filter are registered with the controller's KopplungController
 * and collected into the returned list. kopplungTypes decides which kinds are tried: map-bound
 * geocoders are counted per layer, while every other kind is only filled when no row value of that
 * type exists. UpdateVorschlägeAsync then sets the country column and default country on address
 * geocoder suggestions and recomputes their quality.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.CalculatedData.GeocodeExpression.EditHelper;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.Editors.RowValueKopplung;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Easymap.Controls.Kopplung.EditController;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using KopplungVorschlagHelper = BriveVik.Easymap.Controls.Editors.RowValueKopplung.KopplungVorschlagHelper;

namespace BriveVik.Easymap.App.Kopplung.Vorschläge
{
    public static class KopplungVorschlagGenerator
    {
        public static IEnumerable<IStructuralKopplungDefinition> Append(IEMEditingController controller
            , KopplungTypes kopplungTypes
            , ILTComponent dataSource, GeographicArea map, RowValuesMatchQualities minQuality
            , int anzVorschlägePerEbene = 1)
        {
            var vorhanden = controller.GetRowValues();
            // A null dataSource or map skips that filter, so existing row values from every table
            // or map count as already present.
            if (dataSource != null)
            {
                vorhanden = vorhanden.Where(_rv => _rv.DataSource == dataSource);
            }
            if (map != null)
            {
                vorhanden = vorhanden.Where(_rv => _rv.GetMap() == map);
            }

            var ret = new List<IStructuralKopplungDefinition>();
            // The monitor service is optional; when it is missing, the null-conditional calls
            // simply skip timing.
            var monitor = controller.GetService<IPerformanceMonitor>();
            var monitormsg = GetPerformanceMonitorMessage(kopplungTypes, dataSource, map);
            monitor?.BeginAction(monitormsg);
            // Geocoded and displayable layer types both start with map-bound suggestions per
            // layer; any other kopplungTypes value falls through to the generic structural,
            // lat/lon and address kinds.
            if (kopplungTypes == KopplungTypes.GeocodedEbenen)
            {
                AddVorschlägeMapBound(controller, dataSource, map, minQuality, anzVorschlägePerEbene, vorhanden, ret);
                AddVorschläge<LatLonGeocoderDefinition>(controller, dataSource, map, minQuality, vorhanden, ret);
                AddVorschläge<AdressGeocoderDefinition>(controller, dataSource, map, minQuality, vorhanden, ret);
            }
            else if (kopplungTypes == KopplungTypes.AnzeigbareEbenen)
            {
                AddVorschlägeMapBound(controller, dataSource, map, minQuality, anzVorschlägePerEbene, vorhanden, ret);
                AddVorschläge<StructuralLatLonDefinition>(controller, dataSource, map, minQuality, vorhanden, ret);
                AddVorschläge<StructuralAdressDefinition>(controller, dataSource, map, minQuality, vorhanden, ret);
            }
            else
            {
                AddVorschläge<StructuralKopplungDefinition>(controller, dataSource, map, minQuality, vorhanden, ret);
                AddVorschläge<StructuralLatLonDefinition>(controller, dataSource, map, minQuality, vorhanden, ret);
                AddVorschläge<StructuralAdressDefinition>(controller, dataSource, map, minQuality, vorhanden, ret);
            }

            monitor?.EndAction(monitormsg);
            return ret;
        }

        private static string GetPerformanceMonitorMessage(KopplungTypes kopplungTypes, ILTComponent dataSource, GeographicArea map)
        {
            Func<ILTComponent, string> c2s = c => c?.ToString() ?? "---";
            return $"Sammeln von Kopplungsvorschlägen (Typ={kopplungTypes}) für Tabelle {c2s(dataSource)} und Karte {c2s(map)}";
        }

        static void AddVorschläge<T>(IEMEditingController controller, ILTComponent dataSource, GeographicArea map, RowValuesMatchQualities minQuality, IEnumerable<IStructuralKopplungDefinition> vorhanden, List<IStructuralKopplungDefinition> appendedItems)
            where T : IStructuralKopplungDefinition
        {
            // A kind gets suggestions only when none of the filtered existing row values is a T,
            // and then at most one result is requested.
            var alle = vorhanden.Where(_rv => _rv is T);
            if (alle.IsEmpty())
            {
                // A null layer leaves the helper free to pick the structure itself instead of
                // forcing one.
                AppendKopplungsdefinitionen(controller, dataSource, map, null, typeof(T), minQuality, 1, appendedItems);
            }
        }
        static void AddVorschlägeMapBound(IEMEditingController controller, ILTComponent dataSource, GeographicArea map, RowValuesMatchQualities minQuality, int anzVorschlägePerEbene, IEnumerable<IStructuralKopplungDefinition> vorhanden, List<IStructuralKopplungDefinition> appendedItems)
        {
            foreach (var layer in controller.GetLayers())
            {
                var vorhandenForLayer = vorhanden
                    .OfType<MapBoundGeocoderDefinition>()
                    .Where(_mgd => _mgd.Layer == layer).ToArray();
                // The check counts existing definitions, but the helper is still asked for the
                // full count. For example, with anzVorschlägePerEbene 2 and one existing
                // definition, up to two more may be added for that layer.
                if (vorhandenForLayer.Length < anzVorschlägePerEbene)
                {
                    AppendKopplungsdefinitionen(controller, dataSource, map, layer.LogicalLayer, typeof(MapBoundGeocoderDefinition), minQuality, anzVorschlägePerEbene, appendedItems);
                }
            }
        }

        static void AppendKopplungsdefinitionen(IEMEditingController editController, ILTComponent dataSource, GeographicArea forcedMap, IGeographicStructure forcedStructure, Type requestedType, RowValuesMatchQualities minQuality, int anzVorschlägePerEbene, List<IStructuralKopplungDefinition> appendedItems)
        {
            // Each call builds a fresh helper whose Force* properties pin the table, map and
            // layer; null values leave them unpinned.
            var helper = new KopplungVorschlagHelper(editController)
            {
                ForceTable = dataSource,
                ForceMap = forcedMap,
                ForceLayer = forcedStructure,
                AllowLatLngTypeColumnsForLatLon = false,
                MaxResultsPerLayer = anzVorschlägePerEbene,
            };

            var initialKopplungItems = helper.GetInitialKopplungItems(requestedType);
            foreach (var rvk in initialKopplungItems)
            {
                var quality = rvk.GetMatchQuality();
                // Candidates with quality None are kept as well, alongside those at or above
                // minQuality, which relies on the ordering of the quality enum.
                if (quality == RowValuesMatchQualities.None || quality >= minQuality)
                {
                    // Every accepted candidate is registered with the controller immediately, not
                    // only returned.
                    editController.KopplungController.AddRowValue(rvk);
                    // Both callers in this class pass a list, but a null list would only skip
                    // collecting the candidates.
                    appendedItems?.Add(rvk);
                }
            }
        }

        public static async Task UpdateVorschlägeAsync(IEnumerable<IStructuralKopplungDefinition> vorschläge, GeographicArea map, IEMEditingController navigator)
        {
            // Without a map the country name stays null, and that null is what the quality update
            // at the end receives.
            var countryname = map != null ? await GeocodeSettingsHelper.GetDefaultCountryAsync(map) : null;

            // The supported country names are filled once, before any suggestion is processed.
            await GeocodeSettingsHelper.FillSupportedCountryNames();
            foreach (var vorschlag in vorschläge)
            {
                // Only address geocoder suggestions that have geocode settings and a map are
                // touched; every other suggestion passes through unchanged.
                if (vorschlag is AdressGeocoderDefinition ad
                    && ((StructuralAdressDefinition)ad)?.GeocodeSettings != null
                    && ad?.Map != null)
                {
                    if (navigator != null)
                    {
                        // The country column is only set when a navigator is given and the
                        // definition's data source resolves; it is chosen from the property
                        // descriptors of that source's columns.
                        if (((StructuralAdressDefinition)ad).DataSource?.ToDataSource() != null)
                        {
                            ((StructuralAdressDefinition)ad).GeocodeSettings.CountryCol = GeocodeSettingsHelper.GetCountryColumn(((StructuralAdressDefinition)ad).DataSource.ToDataSource(), 
                                navigator.GetColumns(((StructuralAdressDefinition)ad).DataSource.ToDataSource())
                                .Select(_c=>_c.PropertyDescriptor));
                        }
                    }
                    if (ad?.Map != null)
                    {
                        await GeocodeSettingsHelper.InitDefaultCountryAsync(((StructuralAdressDefinition)ad).GeocodeSettings, ad.Map, false);
                    }

                    // Quality is recomputed with the country derived from the method's map
                    // argument, not from the definition's own map.
                    KopplungHelper.UpdateAdressGeocoderDefinitionQuality(ad, countryname);
                }
            }
        }
    }
}
