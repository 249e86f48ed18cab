/*
 * Abstract base for physical maps served by the map API. Subclasses supply the data format, the
 * raw layers, the projection, the bounds and the open logic. The base wraps each raw layer for
 * callers and works out the external resources a map depends on from its ConnectionString. Dispose
 * only drops the service provider reference, so subclasses that hold more must override it and
 * call the base.
 */
using System;
using System.Collections.Generic;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ExternalResources;
using BriveVik.Common.Strings;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Projection;
using BriveVik.Maps.Providers.MapApi.PhysicalMap.Internal;
using System.Threading;
using CYRINO.OgcApi.Models;
using BriveVik.Common.Web;
using BriveVik.Common.IO;

namespace BriveVik.Maps.Providers.MapApi.PhysicalMap
{
    public abstract class MapApiBasePhysicalMap : IPhysicalMap, IDisposable, IServiceProviderSite, IExternalResourceDependent
    {
        protected abstract IGeoDataFormat GetGeoDataFormat();

        public IGeoDataFormat GeoDataFormat => GetGeoDataFormat();

        public IServiceProvider ServiceProvider { get; set; }

        public string ConnectionString { get; protected set; }

        public string Filename => null;

        public abstract string Description { get; }

        public abstract bool IsOpen { get; }

        public abstract uint ContentID { get; }

        protected abstract IEnumerable<IPhysicalLayer> EnumeratePhysicalLayers();
        public IEnumerable<IPhysicalLayer> PhysicalLayers
        {
            get
            {
                // A new list is built on every read, and each raw layer gets a new
                // MapApiPhysicalLayer wrapper that points back to this map. Two reads never return
                // the same wrapper objects, and EnumeratePhysicalLayers runs again each time.
                var list = new List<IPhysicalLayer>();
                foreach (var lyr in EnumeratePhysicalLayers())
                {
                    list.Add(new MapApiPhysicalLayer(this, lyr));
                }
                return list;
            }
        }

        public abstract SpatialReference ProjectionSettings { get; }

        public abstract bool BoundsAvailable { get;  }

        public abstract RectangleF Bounds { get;  }

        public virtual void Dispose()
        {
            ServiceProvider = null;
        }

        public abstract void Open(string connection, CancellationToken cancellationToken);

        public abstract bool IsCompatibleTo(IPhysicalMap other);

        protected virtual IEnumerable<IExternalResource> EnumerateExternalResources()
        {
            // ConnectionString may hold several connection strings; Item2 of each is its argument
            // map, and one key can have more than one value, as the Dmx loop shows.
            var conStrings = BrowseResultConnectionStringHelper.ExtractConnectionStrings(ConnectionString);
            foreach (var item in conStrings)
            {
                // Only entries with a DSN yield anything, because Geopackage and Dmx are checked
                // only inside this branch. For example, an entry with a DSN, a Geopackage and two
                // Dmx values yields four resources in this order: the REST API, the geopackage
                // file, then the two Dmx files.
                if (ArgumentParser.TryGetFirstValue(item.Item2,"DSN", out var dsn, false))
                {
                    yield return new ExternalRestApiResource(dsn);

                    if (ArgumentParser.TryGetFirstValue(item.Item2, "Geopackage", out var geopkg, false))
                    {
                        yield return new InternetFileResource(geopkg);
                    }

                    if (item.Item2.TryGetValue("Dmx", out var dmxes))
                    {
                        foreach (var dmx in dmxes)
                        {
                            yield return new InternetFileResource(dmx);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Explicit interface implementation that forwards to the protected virtual method, so
        /// subclasses extend the resource list by overriding EnumerateExternalResources.
        /// </summary>
        IEnumerable<IExternalResource> IExternalResourceDependent.GetExternalResources()
        {
            return EnumerateExternalResources();
        }
    }
}
