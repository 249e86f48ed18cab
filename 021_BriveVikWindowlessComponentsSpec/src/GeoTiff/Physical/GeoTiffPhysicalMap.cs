/*
 * Describes one GeoTIFF file as a map with no layers. Open takes the file path from the connection
 * string, reads the file's details once and keeps them in m_Infos. IsOpen, BoundsAvailable and
 * Bounds all test that field, so before Open, or when the details could not be read, the map
 * reports not open and empty bounds.
 */
using System.Collections.Generic;
using System.Threading;
using BriveVik.Common.Strings;
using BriveVik.Drawing;
using BriveVik.Maps.Providers;
using BriveVik.OGRWrapper.GeoTiff;
using BriveVik.Projection;
using BriveVik.WindowlessComponents.Special.GeoTiff.Physical.Browsing;

namespace BriveVik.WindowlessComponents.Special.GeoTiff.Physical
{
    /// <summary>
    /// A GeoTIFF file as a map without layers: its system and bounds, from which
    /// <see cref="GeoTiffFactory.CreateEmptyGeographicArea"/> makes the map area the image is put into.
    /// </summary>
    public class GeoTiffPhysicalMap : IPhysicalMap
    {
        private GeoTiffInfos m_Infos;

        public IGeoDataFormat GeoDataFormat => GeoTiffGeoFormat.Instance;

        public bool IsOpen => m_Infos != null;

        public void Open(string connection, CancellationToken cancellationToken = default(CancellationToken))
        {
            ConnectionString = connection;
            // The path is the DSN entry, so "DSN=river.tif" gives Filename "river.tif" and
            // Description "river".
            Filename = ConnectionStringParser.Parse(connection).GetFirstValue("DSN", false);
            m_Infos = BriveVik.OGRWrapper.GeoTiff.GeoTiff.GetInfos(Filename);
            // Without Proj4 parameters the projection is left as it was, which is null on a first
            // open.
            if (m_Infos?.Proj4Params != null)
                ProjectionSettings = SpatialReference.FromHashtable(m_Infos.Proj4Params);
        }

        public string ConnectionString { get; private set; }

        public uint ContentID => GeoTiffGeoFormat.Instance.DefaultContentID;

        public string Filename { get; private set; }

        public string Description => System.IO.Path.GetFileNameWithoutExtension(Filename);

        public IEnumerable<IPhysicalLayer> PhysicalLayers => new IPhysicalLayer[0];

        public SpatialReference ProjectionSettings { get; private set; }

        public bool BoundsAvailable => m_Infos != null && !m_Infos.GeographicBounds.IsEmpty;

        public RectangleF Bounds => m_Infos?.GeographicBounds ?? RectangleF.Empty;

        /// <summary>
        /// Returns false for every map, so no other map counts as compatible with a GeoTIFF map.
        /// </summary>
        public bool IsCompatibleTo(IPhysicalMap other)
        {
            return false;
        }

        public void Dispose()
        {
        }
    }
}
