/*
 * Wraps another physical layer, forwarding its ID, name and logical layers and applying special
 * initialisation to each logical layer. The layer's identity comes from the DSN in the map's
 * connection string. Equality, hashing, the cached browse result and hierarchy roots all build on
 * that connection string.
 */
using System;
using System.Collections.Generic;

using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.MapApi.HierarchySupport;
using BriveVik.Maps.Providers.MapApi.PhysicalMap.Internal;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using BriveVik.Common.Xml;

namespace BriveVik.Maps.Providers.MapApi.PhysicalMap
{
    internal class MapApiPhysicalLayer : IPhysicalLayer, IPhysicalKey,IHasBrowseResult, IHierarchySupportProxy
    {
        public MapApiPhysicalLayer(MapApiBasePhysicalMap physicalMap, IPhysicalLayer innerPhysicalLayer)
        {
            PhysicalMap = physicalMap;
            InnerPhysicalLayer = innerPhysicalLayer;
        }
        public IPhysicalLayer InnerPhysicalLayer { get; private set; }
        public IEnumerable<ILogicalLayer> GetLogicalLayers(EnumerateLogicalLayerArgs args)
        {
            // Initialisation runs lazily, one layer at a time, as the caller enumerates.
            foreach (var ll in InnerPhysicalLayer.GetLogicalLayers(args))
            {
                PhysicalMapHelper.SpecialInitializeLogicalLayer(ll);
                yield return ll;
            }
        }
        public string ID => InnerPhysicalLayer.ID;
        public string Name => InnerPhysicalLayer.Name;
        public IPhysicalMap PhysicalMap { get; private set; }
        /// <summary>
        /// With the DSN "Roads_P", the trailing "_p" is removed case-insensitively and the key is
        /// the hexadecimal hash of "roads", so the plain and "_p" forms of a source give the same
        /// key.
        /// </summary>
        string IPhysicalKey.GetPhysicalKey()
        {
            string? connectionString = this.PhysicalMap.ConnectionString;
            TraceHelper.Assert(connectionString != null);
            if (connectionString == null)
            {
                // Without a connection string, the inner layer's key is used, or a new GUID when
                // the inner layer has none.
                return ((InnerPhysicalLayer as IPhysicalKey)?.GetPhysicalKey()) ?? Guid.NewGuid().ToString();
            }
            var connectionStringParser = ConnectionStringParser.Parse(connectionString);
            string url;
            if (!ArgumentParser.TryGetFirstValue(connectionStringParser, "DSN", out url))
            {
                // A connection string with no DSN value is rejected rather than keyed.
                throw new ArgumentException("url missing");
            }
            if(url.ToLowerInvariant().EndsWith("_p"))
            {
                url=url.Substring(0,url.Length-2);
            }
            return url.ToLowerInvariant().GetHashCode().ToString("X");
        }
        public override bool Equals(object? obj)
        {
            var candidate=obj as MapApiPhysicalLayer;
            if (candidate == null)
            {
                return false;
            }
            // Two wrappers are equal when their physical keys match, even if they wrap different
            // inner layers. GetHashCode uses the same key, so hashing stays consistent with
            // equality.
            return ((IPhysicalKey)this).GetPhysicalKey() == ((IPhysicalKey)candidate).GetPhysicalKey();
        }
        public override int GetHashCode()
        {
            return ((IPhysicalKey)this).GetPhysicalKey().GetHashCode();
        }

        BrowseResult IHasBrowseResult.GetBrowseResult()
        {
            var cachedBrowseResult =BrowseResultCache.Instance.GetBrowseResult(this.PhysicalMap.ConnectionString);
            if (cachedBrowseResult == null)
            {
                return null;
            }
            // The cached result is cloned before its layer name is overwritten, so the cached copy
            // keeps its own name. Null means nothing is cached for this connection string.
            var clonedBrowseResult = cachedBrowseResult.CloneBySerialization();
            clonedBrowseResult.ebeneName = this.Name;
            return clonedBrowseResult;

        }

        HierarchicalRootNodeCollection IHierarchySupportProxy.GetRoots(object layer)
        {
            // Only logical layers get a root; any other object yields the empty collection.
            if(layer is ILogicalLayer logicalLayer)
            {
                return new HierarchicalRootNodeCollection( MapApiHierarchieSupport.GetRoot(logicalLayer));
            }
            return HierarchicalRootNodeCollection.Empty;
        }
    }
}
