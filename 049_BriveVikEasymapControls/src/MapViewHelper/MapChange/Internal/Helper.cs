/*
 * Static helpers for changing maps and layers, plus a disposable scope for a global MELRANIA
 * setting. Components are resolved to physical maps, layer components are duplicated or deleted
 * through services taken from the service provider, and logical layers are swapped inside existing
 * components. Several helpers read BrowseResult paths and connection strings, and one filters the
 * entries of a GlobalMapPool by a rule destination. MelraniaPhysicalLayerEnumerationScope changes
 * a static enumeration mode of MelraniaPhysicalMap while it lives and puts the old mode back on
 * Dispose.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.ComponentModel.Services;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.Components;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Maps.Providers.MELRANIA;
using BriveVik.Maps.Providers.MELRANIA.Physical;
using BriveVik.WindowlessComponents.Special.Special.Factories;

namespace BriveVik.Easymap.Controls.MapViewHelper.MapChange.Internal {
    using WindowlessComponents = global::BriveVik.WindowlessComponents;
    internal static class Helper {
        /// <summary>
        /// Returns null when the geographic structure is not IPhysicalMapBound, so callers must
        /// handle a component without a physical map.
        /// </summary>
        public static IPhysicalMap GetPhysicalMap(IGeographicStructureBased gsb) {
            var pm = gsb.GetGeographicStructure() as IPhysicalMapBound;
            if (pm == null) {
                return null;
            }
            return pm.PhysicalMap;
        }

        /// <summary>
        /// Iterator method: the factory is only created when the result is enumerated, and each
        /// enumeration builds a new factory and new map instances.
        /// </summary>
        public static IEnumerable<IPhysicalMap> GetPhysicalMaps(string connectionString, System.IServiceProvider serviceProvider) {
            var factory = new GeographicLayerFactory();
            factory.ConnectionString = connectionString;
            var maps = factory.CreatePhysicalMaps(serviceProvider).Maps;
            foreach (var item in maps) {
                yield return item;
            }
        }

        /// <summary>
        /// HasFlag is true only if every bit of the alias-names capability is set, so the names
        /// count as stable exactly when the provider's format lacks that capability.
        /// </summary>
        public static bool HasStableLayerNames(BrowseResult br) {
            IGeoDataFormat fmt = PhysicalMapFactory.GetGeoDataFormat(br.provider);
            var b = !fmt.GetCapabilities().HasFlag(GeoFormatCapabilities.HasPhysicalLayerNames_HasAliasNames);
            return b;
        }

        /// <summary>
        /// Throws ArgumentException for a source that is not an ILTComponent, and
        /// InvalidOperationException when no duplicate service exists or it refuses the component
        /// name.
        /// </summary>
        public static IGeographicStructureBased CreateLayerCopy(IGeographicStructureBased source, System.IServiceProvider serviceProvider) {
            var lc = source as ILTComponent;
            if (lc == null) {
                throw new ArgumentException("source ist kein ILTComponent");
            }

            var dcs = serviceProvider.GetService<IDuplicateComponentService>();
            var args = new DuplicateComponentArgs() { ComponentName = lc.Name };
            if (dcs == null || !dcs.SupportsDuplicate(args)) {
                throw new InvalidOperationException("Aufteilung der Ebene auf Teilebenen fehlgeschlagen.");
            }
            // The cast yields null when the duplicate is not a GeographicLayer.
            var component = dcs.Duplicate(args) as GeographicLayer;
            return component;
        }

        /// <summary>
        /// Same contract as CreateLayerCopy: a wrong source type or a missing or refusing delete
        /// service raises an exception, and nothing is deleted.
        /// </summary>
        public static void DeleteLayer(IGeographicStructureBased source, System.IServiceProvider serviceProvider) {
            var lc = source as ILTComponent;
            if (lc == null) {
                throw new ArgumentException("source ist kein ILTComponent");
            }
            var dcs = serviceProvider.GetService<IDeleteComponentService>();
            var args = new DeleteComponentArgs(lc);
            if (dcs == null || !dcs.SupportsDelete(args)) {
                throw new InvalidOperationException("Löschen der Ebene fehlgeschlagen.");
            }
            dcs.Delete(args);
        }
        /// <summary>
        /// Ersetzt den Layer sourceLayer durch den LogicalLayer newLayer.
        /// </summary>
        public static void ReplaceLogicalLayerCore(IGeographicStructureBased sourceLayer, ILogicalLayer newLayer) {
            // GeographicLayer is checked before the wrapper; the assertions require an equal
            // projection and either the same base layer type or an allowed replacement type.
            var gl = sourceLayer as GeographicLayer;
            if (gl != null) {
                TraceHelper.Assert(ProjectionComparer.Instance.Equals(gl.LogicalLayer.ProjectionSettings, newLayer.ProjectionSettings));
                TraceHelper.Assert(global::BriveVik.Maps.Providers.Comparison.LogicalLayerBaseTypeEqualityComparer.Instance.Equals(gl.LogicalLayer, newLayer) ||
                                   MelraniaToMapApiCompatibility.IsAllowedReplacementLayerType(gl.LogicalLayer, newLayer, false));
                // The list is reset only after the new logical layer has been set.
                gl.SetLogicalLayer(newLayer);
                gl.ResetList();
                return;
            }
            // For the wrapper, assigning the property is the whole replacement; any other source
            // type raises NotSupportedException.
            var ll = sourceLayer as LogicalLayerComponentWrapper;
            if (ll != null) {
                TraceHelper.Assert(ProjectionComparer.Instance.Equals(ll.LogicalLayer.ProjectionSettings, newLayer.ProjectionSettings));
                TraceHelper.Assert(global::BriveVik.Maps.Providers.Comparison.LogicalLayerBaseTypeEqualityComparer.Instance.Equals(ll.LogicalLayer, newLayer) ||
                                   MelraniaToMapApiCompatibility.IsAllowedReplacementLayerType(ll.LogicalLayer, newLayer, false));
                ll.LogicalLayer = newLayer;
                return;
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// Flattens one level only: for [A, C{B, D}] it yields A, B, D, and a compound nested
        /// inside C would be yielded unopened.
        /// </summary>
        public static IEnumerable<ILogicalLayer> GetFlattened(IEnumerable<ILogicalLayer> layers) {
            foreach (var item in layers) {
                var lcl = item as ILogicalCompoundLayer;
                if (lcl != null) {
                    foreach (var innerLayer in lcl.Layers) {
                        yield return innerLayer;
                    }
                    continue;
                }
                yield return item;
            }
        }

        /// <summary>
        /// The mask keeps only the topic and name parts, so results that differ in other path parts
        /// get the same path.
        /// </summary>
        public static BrowseResultPath GetLayerInvariantPath(this BrowseResult br) {
            return br.GetCombinedPath(BrowseResugaltaTix.BrowseResultPathParts.Topic | BrowseResugaltaTix.BrowseResultPathParts.Name);
        }

        public static BrowseResultPath GetTopicPath(this BrowseResult br) {
            return br.GetCombinedPath(BrowseResugaltaTix.BrowseResultPathParts.Topic);
        }

        /// <summary>
        /// Returns the first non-empty Groupname among the extracted pairs, parsed from Item1 of
        /// each pair, or null when no pair has one.
        /// </summary>
        public static string GetLayerGroupName(string connectionString) {
            var extr = BrowseResultConnectionStringHelper.ExtractConnectionStrings(connectionString);
            foreach (var item in extr) {
                var argsParsed = ConnectionStringParser.Parse(item.Item1);
                var gn = ArgumentParser.GetFirstValue(argsParsed, "Groupname", false);
                if (!string.IsNullOrEmpty(gn)) {
                    return gn;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null when the component is not a WindowlessComponent or has no GeographicArea
        /// parent; otherwise it returns the parent area's Name.
        /// </summary>
        public static string GetParentHash(IGeographicStructureBased gsb) {
            var wc = gsb as WindowlessComponents.WindowlessComponent;
            if (!(gsb is WindowlessComponents.WindowlessComponent)) {
                return null;
            }
            var ga = wc.FindTypedParent<GeographicArea>();
            return ga?.Name;
        }

        /// <summary>
        /// Gibt alle Einträge zurück, die regulärerweise als Ziel des Regelschritts geeignet sind.
        /// </summary>
        public static IEnumerable<BrowseResult> GetBrowseResultsMatchingRuleDestination(GlobalMapPool pool, MapChangeRule rule) {
            // A null rule gives an empty sequence, while the overload below throws on a null
            // destination.
            if (rule == null) {
                return Enumerable.Empty<BrowseResult>();
            }
            return GetBrowseResultsMatchingRuleDestination(pool, rule.destination, rule.destinationMask);
        }

        public static IEnumerable<BrowseResult> GetBrowseResultsMatchingRuleDestination(GlobalMapPool pool, BrowseResultPath ruleDestination, BrowseResugaltaTix.BrowseResultPathParts ruleDestinationMask) {
            if (ruleDestination == null) {
                throw new ArgumentNullException(nameof(ruleDestination));
            }
            // An entry matches when its path, built with the rule's mask, compares equal to the
            // destination; ToList takes a snapshot, so later pool changes do not show up in the
            // result.
            var brs = pool.GetAllBrowseResults().Where(_br =>
                  _br.GetCombinedPath(ruleDestinationMask) == ruleDestination
                  ).ToList();
            return brs;
        }
    }


    /// <summary>
    /// Setzt für die Dauer des Scopes den Aufzählungsmodus der physikalischen Layer von MelraniaPhysicalMap.
    /// Es ist MELRANIA-spezifisch.
    /// </summary>
    internal class MelraniaPhysicalLayerEnumerationScope : IDisposable {
        /// <summary>
        /// The mode that was active when the scope was created, restored on Dispose.
        /// </summary>
        private MelraniaPhysicalMap.PhysicalLayerEnumModes _replacedMode;

        /// <summary>
        /// The mode is static, so it applies to every MelraniaPhysicalMap use until disposal;
        /// nested scopes restore correctly only if they are disposed in reverse order.
        /// </summary>
        public MelraniaPhysicalLayerEnumerationScope() {
            _replacedMode = MelraniaPhysicalMap.PhysicalLayerEnumMode;
            MelraniaPhysicalMap.PhysicalLayerEnumMode = MelraniaPhysicalMap.PhysicalLayerEnumModes.NoFlatLayersAdd;
        }

        /// <summary>
        /// Each call writes back the captured mode, so a second Dispose after another scope has
        /// changed the mode overwrites that change.
        /// </summary>
        public void Dispose() {
            MelraniaPhysicalMap.PhysicalLayerEnumMode = _replacedMode;
        }
    }
}
