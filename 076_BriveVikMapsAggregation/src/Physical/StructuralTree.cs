using System;
using System.Collections.Generic;
using System.Linq;

using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Physical
{
    /// <summary>
    /// Abfragen über den Strukturbaum: jede Aggregationsstruktur baut auf ihrer Basisebene
    /// (<see cref="AggregationStructure.BaseLayer"/>) auf; abhängig sind die Strukturen, deren
    /// Basisebene sie ist.
    /// </summary>
    public static class StructuralTree
    {
        #region Basisebenen

        /// <summary>
        /// Alle Basisebenen von gs, von der Grundebene bis zur nächsten (ohne gs selbst).
        /// </summary>
        public static IEnumerable<IGeographicStructure> GetBaseLayersRecursive(this IGeographicStructure gs)
        {
            var seen = new HashSet<IGeographicStructure>();
            var layers = new List<IGeographicStructure>();
            if (gs != null)
                seen.Add(gs);
            IGeographicStructure current = (gs as AggregationStructure)?.BaseLayer;
            // Ein Zyklus in fehlerhaften Daten würde sonst endlos laufen.
            while (current != null && seen.Add(current))
            {
                layers.Add(current);
                current = (current as AggregationStructure)?.BaseLayer;
            }
            layers.Reverse();
            return layers;
        }

        /// <summary>
        /// Alle Basisebenen von gs ab der Grundebene, zuletzt gs selbst.
        /// </summary>
        public static IEnumerable<IGeographicStructure> GetThisAndBaseLayersRecursive(this IGeographicStructure gs)
        {
            if (gs == null)
                yield break;
            foreach (var b in GetBaseLayersRecursive(gs))
                yield return b;
            yield return gs;
        }

        /// <summary>
        /// true, wenn baseLayer gleich structure ist oder eine ihrer (auch mittelbaren) Basisebenen.
        /// </summary>
        public static bool IsBaseOf(this IGeographicStructure baseLayer, IGeographicStructure structure)
        {
            if (baseLayer == null || structure == null)
                return false;
            return GetThisAndBaseLayersRecursive(structure).Contains(baseLayer);
        }

        /// <summary>
        /// true, wenn structure (mittelbar) auf other aufbaut.
        /// </summary>
        public static bool DependsOn(this IGeographicStructure structure, IGeographicStructure other)
        {
            if (structure == null || other == null || ReferenceEquals(structure, other))
                return false;
            return GetBaseLayersRecursive(structure).Contains(other);
        }

        #endregion

        #region Abhängige Ebenen

        /// <summary>
        /// Die Strukturen aus all, deren Basisebene gs ist.
        /// </summary>
        public static IEnumerable<AggregationStructure> GetDirectDependentLayers(this IGeographicStructure gs, IEnumerable<AggregationStructure> all)
        {
            if (gs == null || all == null)
                return Enumerable.Empty<AggregationStructure>();
            return all.Where(a => a != null && !ReferenceEquals(a, gs) && ReferenceEquals(a.BaseLayer, gs)).ToList();
        }

        /// <summary>
        /// Alle (auch mittelbar) von gs abhängigen Strukturen aus all, ebenenweise von gs weg (ohne gs).
        /// </summary>
        public static IEnumerable<AggregationStructure> GetDependentLayersRecursive(this IGeographicStructure gs, IEnumerable<AggregationStructure> all)
        {
            var result = new List<AggregationStructure>();
            if (gs == null || all == null)
                return result;
            var list = all.ToList();
            var seen = new HashSet<IGeographicStructure> { gs };
            var queue = new Queue<IGeographicStructure>();
            queue.Enqueue(gs);
            while (queue.Count > 0)
            {
                var current = queue.Dequeue();
                foreach (var dep in GetDirectDependentLayers(current, list))
                {
                    if (!seen.Add(dep))
                        continue;
                    result.Add(dep);
                    queue.Enqueue(dep);
                }
            }
            return result;
        }

        /// <summary>
        /// gs (wenn es eine Aggregationsstruktur ist) und alle von ihm abhängigen Strukturen.
        /// </summary>
        public static IEnumerable<AggregationStructure> GetThisAndDependentLayersRecursive(this IGeographicStructure gs, IEnumerable<AggregationStructure> all)
        {
            var result = new List<AggregationStructure>();
            var ast = gs as AggregationStructure;
            if (ast != null)
                result.Add(ast);
            result.AddRange(GetDependentLayersRecursive(gs, all));
            return result;
        }

        /// <summary>
        /// Die Strukturen so geordnet, dass jede nach ihrer Basisebene kommt (sofern diese dabei ist).
        /// </summary>
        public static IEnumerable<AggregationStructure> GetInDependencyOrder(this IEnumerable<AggregationStructure> structures)
        {
            var result = new List<AggregationStructure>();
            if (structures == null)
                return result;
            var list = structures.Where(s => s != null).Distinct().ToList();
            var set = new HashSet<AggregationStructure>(list);
            var done = new HashSet<AggregationStructure>();
            foreach (var s in list)
                Visit(s, set, done, result, new HashSet<AggregationStructure>());
            return result;
        }

        private static void Visit(AggregationStructure s, HashSet<AggregationStructure> set, HashSet<AggregationStructure> done,
            List<AggregationStructure> result, HashSet<AggregationStructure> path)
        {
            if (done.Contains(s) || !path.Add(s))
                return;
            var b = s.BaseLayer as AggregationStructure;
            if (b != null && set.Contains(b))
                Visit(b, set, done, result, path);
            if (done.Add(s))
                result.Add(s);
        }

        #endregion

        #region Filter

        /// <summary>
        /// true für Standortstrukturen (Punkte, keine Gebiete).
        /// </summary>
        public static bool IsStandortstruktur(this IGeographicStructure gs)
        {
            var ast = gs as AggregationStructure;
            return ast != null
                && (ast.StructureType == AggregationStructure.AggregationStructureTypes.Locations
                    || ast.StructureType == AggregationStructure.AggregationStructureTypes.StandorteAggregationSturktur);
        }

        public static IEnumerable<T> KeineStandorte<T>(this IEnumerable<T> structures) where T : IGeographicStructure
        {
            return structures.Where(s => s != null && !IsStandortstruktur(s));
        }

        public static IEnumerable<T> NurStandorte<T>(this IEnumerable<T> structures) where T : IGeographicStructure
        {
            return structures.Where(s => s != null && IsStandortstruktur(s));
        }

        /// <summary>
        /// Ohne gelöschte Komponenten.
        /// </summary>
        public static IEnumerable<T> KeineGeloeschten<T>(this IEnumerable<T> structures)
        {
            return structures.Where(s => s != null && !((s as ILTComponent)?.Deleted ?? false));
        }

        /// <summary>
        /// Ohne schreibgeschützte Strukturen.
        /// </summary>
        public static IEnumerable<T> KeineReadOnly<T>(this IEnumerable<T> structures)
        {
            return structures.Where(s => s != null && !((s as AggregationStructure)?.ReadOnly ?? false));
        }

        public static IEnumerable<AggregationStructure> NurAggregatstrukturen(this IEnumerable<IGeographicStructure> structures)
        {
            return structures.OfType<AggregationStructure>();
        }

        /// <summary>
        /// Die Strukturen, deren Basisebene keine Aggregationsstruktur ist (die untersten Strukturen).
        /// </summary>
        public static IEnumerable<AggregationStructure> MitNichtAggregatBasis(this IEnumerable<AggregationStructure> structures)
        {
            return structures.Where(s => s != null && s.BaseLayer != null && !(s.BaseLayer is AggregationStructure));
        }

        #endregion

        #region Schlüssel

        /// <summary>
        /// Länge des längsten Schlüssels (als Text) unter den Elementen von gs; 0 ohne Elemente.
        /// </summary>
        public static int GetLongestKey(this IGeographicStructure gs)
        {
            if (gs == null || gs.Elements == null)
                return 0;
            int max = 0;
            foreach (object o in gs.Elements)
            {
                var el = o as ILayerElement;
                object key = el == null ? null : el.Key;
                if (key == null || key is DBNull)
                    continue;
                max = Math.Max(max, Convert.ToString(key, System.Globalization.CultureInfo.InvariantCulture).Length);
            }
            return max;
        }

        #endregion
    }
}
