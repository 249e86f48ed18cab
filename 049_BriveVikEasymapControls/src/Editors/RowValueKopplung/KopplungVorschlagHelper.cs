using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Matching.MatchCalculator;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Easymap.Controls.Kopplung.EditController;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Controls.Editors.RowValueKopplung
{
    /// <summary>
    /// Proposes link definitions (Kopplungen) for the tables of an editing controller: for each
    /// table and each map layer (or geographic structure) the key columns whose values match the
    /// layer's keys best. The proposals are marked temporary; their match quality is computed
    /// when it is first asked for. The Force... properties restrict the search to one table, map
    /// or structure.
    /// </summary>
    public class KopplungVorschlagHelper
    {
        private readonly IEMEditingController m_controller;

        public KopplungVorschlagHelper(IEMEditingController controller)
        {
            m_controller = controller ?? throw new ArgumentNullException(nameof(controller));
        }

        /// <summary>Only this table is searched; null searches all tables of the controller.</summary>
        public ILTComponent ForceTable { get; set; }

        /// <summary>Only layers of this map are searched; null searches all maps.</summary>
        public GeographicArea ForceMap { get; set; }

        /// <summary>Only layers of this structure (or this structure itself) are searched.</summary>
        public IGeographicStructure ForceLayer { get; set; }

        /// <summary>Whether columns of a lat/lon type may be proposed for coordinate links.</summary>
        public bool AllowLatLngTypeColumnsForLatLon { get; set; } = true;

        /// <summary>Number of proposals (best key columns) per layer or structure.</summary>
        public int MaxResultsPerLayer { get; set; } = 1;

        /// <summary>
        /// Proposals of the requested definition type: <see cref="MapBoundGeocoderDefinition"/>
        /// (per map layer) or <see cref="StructuralKopplungDefinition"/> (per structure). Other
        /// types get no proposals here.
        /// </summary>
        public IEnumerable<IStructuralKopplungDefinition> GetInitialKopplungItems(Type requestedType)
        {
            if (requestedType == null)
                throw new ArgumentNullException(nameof(requestedType));

            var result = new List<IStructuralKopplungDefinition>();
            foreach (ILTComponent table in GetTables())
            {
                IDataSource ds = table.ToDataSource();
                if (ds == null)
                    continue;

                if (typeof(MapBoundGeocoderDefinition).IsAssignableFrom(requestedType))
                {
                    foreach (GeographicLayer layer in GetLayers())
                    {
                        foreach (Column col in GetBestColumns(table, ds, layer.LogicalLayer))
                        {
                            var def = new MapBoundGeocoderDefinition { DataSource = table, BoundColumn = col, Layer = layer, State = ItemStates.Temporary };
                            def.MatchQualitiesProvider = CreateQualityProvider(table, col, layer.LogicalLayer);
                            result.Add(def);
                        }
                    }
                }
                else if (typeof(StructuralKopplungDefinition).IsAssignableFrom(requestedType))
                {
                    foreach (IGeographicStructure structure in GetStructures())
                    {
                        foreach (Column col in GetBestColumns(table, ds, structure))
                        {
                            var def = new StructuralKopplungDefinition { DataSource = table, BoundColumn = col, SampleStructure = structure, State = ItemStates.Temporary };
                            def.MatchQualitiesProvider = CreateQualityProvider(table, col, structure);
                            result.Add(def);
                        }
                    }
                }
            }
            return result;
        }

        private IEnumerable<ILTComponent> GetTables()
        {
            if (ForceTable != null)
                return new[] { ForceTable };
            return (m_controller.GetTables() ?? Enumerable.Empty<object>()).OfType<ILTComponent>().Where(t => !t.Deleted);
        }

        private IEnumerable<GeographicLayer> GetLayers()
        {
            foreach (GeographicLayer layer in m_controller.GetLayers() ?? Enumerable.Empty<GeographicLayer>())
            {
                if (layer == null || layer.Deleted || layer.LogicalLayer == null)
                    continue;
                if (ForceLayer != null && !Equals(layer.LogicalLayer, ForceLayer))
                    continue;
                if (ForceMap != null && GetMap(layer) != ForceMap)
                    continue;
                yield return layer;
            }
        }

        private IEnumerable<IGeographicStructure> GetStructures()
        {
            if (ForceLayer != null)
                return new[] { ForceLayer };
            return (m_controller.GetStructures() ?? Enumerable.Empty<IGeographicStructure>()).Where(s => s != null);
        }

        private static GeographicArea GetMap(WindowlessComponent wc)
        {
            for (var p = wc?.Parent; p != null; p = p.Parent)
            {
                if (p is GeographicArea ga)
                    return ga;
            }
            return null;
        }

        /// <summary>
        /// The key columns of the table with the best match against the structure; columns that
        /// match nothing are left out.
        /// </summary>
        private IEnumerable<Column> GetBestColumns(ILTComponent table, IDataSource ds, IGeographicStructure structure)
        {
            if (structure == null)
                return Enumerable.Empty<Column>();
            var matchings = MatchCalculatorHelper.CalcKeyColumnMatchings(table, structure, matchCalculator: m_controller.MatchCalculator);
            return matchings
                .Where(kv => kv.Value > 0)
                .OrderByDescending(kv => kv.Value)
                .Take(Math.Max(1, MaxResultsPerLayer))
                .Select(kv => ds.Columns[kv.Key])
                .Where(c => c != null)
                .ToArray();
        }

        private IRowValuesMatchQualitiesProvider CreateQualityProvider(ILTComponent table, Column col, IGeographicStructure structure)
        {
            var matchCalculator = m_controller.MatchCalculator;
            return new LazyRowValuesMatchQualities(() =>
            {
                switch (MatchCalculatorHelper.CalcAmpelValue(table, col.Name, structure, matchCalculator: matchCalculator))
                {
                    case AmpelValues.Green: return RowValuesMatchQualities.Good;
                    case AmpelValues.Yellow: return RowValuesMatchQualities.Medium;
                    case AmpelValues.Red: return RowValuesMatchQualities.Bad;
                    default: return RowValuesMatchQualities.Unknown;
                }
            });
        }
    }
}
