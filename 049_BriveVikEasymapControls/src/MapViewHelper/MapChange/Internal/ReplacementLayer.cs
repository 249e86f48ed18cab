/*
 * Stands for either a concrete logical layer, addressed by connection string, physical layer index
 * and logical layer index, or the shared DeleteLayer entry. GetDelayedOpenedLayers lists
 * candidates by enumerating the maps of a connection string. GetLogicalLayer later enumerates the
 * same maps again and resolves the stored indices back to a layer, checking its name. The indices
 * are only meaningful while both enumerations return the same layers in the same order. A shared
 * OpenedMapCache keeps the maps from being reopened for every candidate.
 */
using BriveVik.Common.Collections;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace BriveVik.Easymap.Controls.MapViewHelper.MapChange.Internal
{
    /// <summary>
    /// A replacement layer is either an existing layer (on a particular connectionString) or
    /// special type DELETE.
    /// </summary>
    [DebuggerDisplay("DisplayString={DisplayString}, Type={GetType()}")]
    internal class ReplacementLayer
    {
        /// <summary>
        /// Pairs a layer with its position: the physical index across all maps of the connection
        /// string and the logical index within that physical layer.
        /// </summary>
        private class _StoredLayer
        {
            public IPhysicalLayer PhysicalLayer;
            public int PhysicalLayerIndex;
            public ILogicalLayer LogicalLayer;
            public int LogicalLayerIndex;
        }

        public ReplacementLayer(string connectionString, int physicalLayerIndex, int logicalLayerIndex, string logicalLayerName)
        {
            this.ConnectionString = connectionString;
            this.PhysicalLayerIndex = physicalLayerIndex;
            this.LogicalLayerIndex = logicalLayerIndex;
            this.LogicalLayerName = logicalLayerName;
        }

        /// <summary>
        /// Filled on the first call to GetLogicalLayers and reused afterwards, so later calls
        /// ignore the service provider they are given.
        /// </summary>
        private _StoredLayer[] _retrievedLayers;

        public string ConnectionString { get; private set; }
        public int PhysicalLayerIndex { get; private set; }
        public int LogicalLayerIndex { get; private set; }
        public string LogicalLayerName { get; set; }
        public PropertyBag AdditionalInfo { get; } = new PropertyBag();
        public bool UseOtherLayers { get; set; }
        public string DisplayString { get; set; }
        public string ToolTipText { get; set; }
        public string Groupname { get; set; }
        // (V9.0)
        private OpenedMapCache OpenedMapCache { get; set; }

        /// <summary>
        /// (V2012)
        /// </summary>
        public ReplacementLayer GetWithAlteredConnectionString(string newConnectionString)
        {
            // The copy keeps the indices, name and display data but starts with an empty
            // AdditionalInfo and no retrieved layers, so its layers are looked up afresh on the
            // new connection string.
            var ret = new ReplacementLayer(newConnectionString, this.PhysicalLayerIndex, this.LogicalLayerIndex, this.LogicalLayerName);
            ret.DisplayString = this.DisplayString;
            ret.ToolTipText = this.ToolTipText;
            ret.UseOtherLayers = this.UseOtherLayers;
            ret.OpenedMapCache = this.OpenedMapCache;
            ret.Groupname = this.Groupname;
            return ret;
        }

        public override string ToString()
        {
            return this.DisplayString;
        }

        /// <summary>
        /// Soll Original gelöscht werden? (V2011)
        /// </summary>
        public bool DeleteDestination()
        {
            // True for DeleteLayer, which is built with a null connection string and -1 for both
            // indices. Any instance built with the same values also counts as a delete.
            return this.ConnectionString == null && this.PhysicalLayerIndex < 0 && this.LogicalLayerIndex < 0;
        }

        private IEnumerable<_StoredLayer> GetLogicalLayers(IServiceProvider serviceProvider)
        {
            // A delete entry has no layers to enumerate.
            if (this.DeleteDestination())
                throw new InvalidOperationException();
            if (this._retrievedLayers != null)
                return this._retrievedLayers;
            this._retrievedLayers = InternalEnumerateLayers(
                this.ConnectionString, serviceProvider, this.OpenedMapCache).ToArray();
            return this._retrievedLayers;
        }

        public ILogicalLayer GetLogicalLayer(IServiceProvider serviceProvider)
        {
            // The indices locate the layer, and the name check guards against a provider that
            // returned different layers or a different order than when this entry was created.
            var sls = GetLogicalLayers(serviceProvider).Where(_sl => _sl.PhysicalLayerIndex == this.PhysicalLayerIndex).ToArray();
            var ret = sls.Where(_sl => _sl.PhysicalLayerIndex == this.PhysicalLayerIndex && _sl.LogicalLayerIndex == this.LogicalLayerIndex)
                .Select(_sl => _sl.LogicalLayer).FirstOrDefault();
            if (ret == null || ret.ToString() != this.LogicalLayerName)
                throw new InvalidOperationException("086959875: LogicalLayer-Name stimmt nicht überein. Das liegt i.d.R. daran, dass der verwendete Provider im Info-Modus andere Ebenen zurückliefert als ohne Info-Modus, oder diese Ebenen in einer anderen Reihenfolge geliefert werden.");
            return ret;
        }

        public IEnumerable<ILogicalLayer> GetOtherLogicalLayer(IServiceProvider serviceProvider)
        {
            if (!this.UseOtherLayers)
                return Enumerable.Empty<ILogicalLayer>();
            // Returns every enumerated logical layer except the one this entry addresses, and only
            // when UseOtherLayers is set.
            var ret = GetLogicalLayers(serviceProvider).Where(_sl =>
                _sl.PhysicalLayerIndex != this.PhysicalLayerIndex || _sl.LogicalLayerIndex != this.LogicalLayerIndex)
            .Select(_sl => _sl.LogicalLayer).ToArray();
            return ret;
        }

        private static IEnumerable<_StoredLayer> InternalEnumerateLayers(
              string connectionString, IServiceProvider serviceProvider, OpenedMapCache mapCache = null, Predicate<IPhysicalLayer> inspectLayer = null)
        {
            // The iterator is lazy, so the scope stays open until enumeration ends or the
            // enumerator is disposed.
            using (new MelraniaPhysicalLayerEnumerationScope())
            {
                TraceHelper.Assert(mapCache != null, "Prformance: mapCache sollte gesetzt sein!", false);
                // Without a cache a new one is made for this call only, so maps are reopened each
                // time.
                if (mapCache == null)
                {
                    mapCache = new OpenedMapCache(serviceProvider);
                }

                var physicalMaps = mapCache.GetPhysicalMaps(connectionString);
                // Physical indices run across all maps of the connection string. For example, with
                // map A holding 2 layers and map B holding 3, B's second layer gets index 3.
                var phsicalLayers = physicalMaps.SelectMany(_map => _map.PhysicalLayers).ToArray();
                int plIndex = 0;
                while (plIndex < phsicalLayers.Length)
                {
                    var pl = phsicalLayers[plIndex];
                    if (inspectLayer == null || inspectLayer(pl))
                    {
                        var logicalLayerCandidates = Helper.GetFlattened(pl.GetLogicalLayers(EnumerateLogicalLayerArgs.Default)).ToArray();
                        for (var indexLogLayer = 0; indexLogLayer < logicalLayerCandidates.Length; indexLogLayer++)
                        {
                            var sl = new _StoredLayer
                            {
                                PhysicalLayer = pl,
                                PhysicalLayerIndex = plIndex,
                                LogicalLayer = logicalLayerCandidates[indexLogLayer],
                                LogicalLayerIndex = indexLogLayer
                            };
                            yield return sl;
                        }
                    }
                    // The index advances even for layers the predicate skips, so filtered and
                    // unfiltered enumerations give each layer the same physical index.
                    ++plIndex;
                }
            }
        }

        public static IEnumerable<ReplacementLayer> GetDelayedOpenedLayers(
            string connectionString, IServiceProvider serviceProvider, OpenedMapCache mapCache = null, Predicate<IPhysicalLayer> inspectLayer = null)
        {
            foreach (var sl in InternalEnumerateLayers(connectionString, serviceProvider, mapCache, inspectLayer))
            {
                var ret = new ReplacementLayer(connectionString, sl.PhysicalLayerIndex, sl.LogicalLayerIndex, sl.LogicalLayer.ToString());
                ret.DisplayString = UI.UIHelper.GetDisplayString(sl.PhysicalLayer);
                ret.ToolTipText = UI.UIHelper.GetToolTipText(sl.PhysicalLayer);
                // The cache, possibly null, is handed on so that GetLogicalLayer can reuse the
                // already opened maps.
                ret.OpenedMapCache = mapCache;
                // (V9.0)
                ret.Groupname = Helper.GetLayerGroupName(connectionString);
                yield return ret;
            }
        }

        /// <summary>
        /// A single shared instance whose null connection string and negative indices make
        /// DeleteDestination true.
        /// </summary>
        public static ReplacementLayer DeleteLayer { get; private set; } = new ReplacementLayer(null, -1, -1, null)
        {
            DisplayString = "(" + MapChange_Resources.Delete + ")",
            ToolTipText = MapChange_Resources.ReplacementDeleteTooltip
        };
    }
}
