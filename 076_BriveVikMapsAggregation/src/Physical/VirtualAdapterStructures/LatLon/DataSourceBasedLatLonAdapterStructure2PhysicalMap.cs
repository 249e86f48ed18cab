/*
 * Presents a location structure as a physical map without a file whose only layer shows the
 * structure's elements. Name, bounds and projection are read live from the structure. The
 * constructor registers its layer on the structure unless one is already there, and Dispose
 * removes that registration only while it is still this map's layer. Dispose then drops both
 * references, which turns IsOpen and BoundsAvailable false. The layer builds a fresh read-only
 * point structure from the current elements on every GetLogicalLayers call and hands the query to
 * a PointStructurePhysicalLayer.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using BriveVik.Drawing;
using BriveVik.Maps.Aggregation.Physical.Generic;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Maps.Providers;
using BriveVik.Projection;

namespace BriveVik.Maps.Aggregation.Physical.VirtualAdapterStructures.LatLon
{
    /// <summary>
    /// Physische Karte ohne Datei mit genau einem Layer: den Standorten einer
    /// <see cref="DataSourceBasedLatLonAdapterStructure2"/>. Sie ist immer geöffnet.
    /// </summary>
    public class DataSourceBasedLatLonAdapterStructure2PhysicalMap : IPhysicalMap
    {
        /// <summary>
        /// Formatkennung
        /// </summary>
        public const string FormatId = "EMDataSourceBasedLatLonAdapterStructure2";

        /// <summary>
        /// One format instance is shared by all maps of this kind; it is identified by FormatId and
        /// declares no capabilities.
        /// </summary>
        private static readonly IGeoDataFormat s_format = new GenericGeoDataFormat(
            FormatId, "Standorte", _args => null, GeoFormatCapabilities.None);

        private DataSourceBasedLatLonAdapterStructure2 m_structure;
        private LatLonAdapterPhysicalLayer m_layer;

        public DataSourceBasedLatLonAdapterStructure2PhysicalMap(DataSourceBasedLatLonAdapterStructure2 structure)
        {
            m_structure = structure;
            // The layer is created even for a null structure, and its GetLogicalLayers then
            // returns nothing.
            m_layer = new LatLonAdapterPhysicalLayer(structure, this);
            // A layer that is already registered is left in place, so the first map built for a
            // structure keeps that slot.
            if (structure != null && structure.PhysicalLayer == null)
                structure.PhysicalLayer = m_layer;
        }

        public DataSourceBasedLatLonAdapterStructure2 Structure
        {
            get { return m_structure; }
        }

        public string Name
        {
            // Falls back to the structure's ToString, which LatLonAdapterStructure defines as
            // Caption, or Name when Caption is null.
            get { return m_structure == null ? string.Empty : (m_structure.Name ?? m_structure.ToString()); }
        }

        public IGeoDataFormat GeoDataFormat
        {
            get { return s_format; }
        }

        public bool IsOpen
        {
            get { return m_structure != null; }
        }

        /// <summary>
        /// Die Karte hat nichts zu öffnen; nur die Verbindungszeichenkette wird übernommen.
        /// </summary>
        public void Open(string connection, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Nothing is loaded here; IsOpen depends only on having a structure.
            ConnectionString = connection;
        }

        public string ConnectionString { get; set; }

        public uint ContentID
        {
            get { return 0; }
        }

        public string Filename
        {
            get { return null; }
        }

        public string Description
        {
            get { return Name; }
        }

        public IEnumerable<IPhysicalLayer> PhysicalLayers
        {
            get
            {
                // Yields the single layer, or nothing once Dispose has run.
                if (m_layer != null)
                    yield return m_layer;
            }
        }

        public SpatialReference ProjectionSettings
        {
            get { return m_structure == null ? null : m_structure.ProjectionSettings; }
        }

        public bool BoundsAvailable
        {
            get { return m_structure != null; }
        }

        public RectangleF Bounds
        {
            // This is computed on every read, because the structure's ParentPlacement walks all
            // elements each time.
            get { return m_structure == null ? RectangleF.Empty : m_structure.ParentPlacement; }
        }

        /// <summary>
        /// Kompatibel sind nur Karten derselben Struktur.
        /// </summary>
        public bool IsCompatibleTo(IPhysicalMap other)
        {
            var o = other as DataSourceBasedLatLonAdapterStructure2PhysicalMap;
            // Only the same structure instance counts; a distinct structure with equal content
            // does not.
            return o != null && ReferenceEquals(o.m_structure, m_structure);
        }

        public void Dispose()
        {
            // The structure's layer is cleared only while it is still this map's layer, so a layer
            // registered by another map survives.
            if (m_structure != null && ReferenceEquals(m_structure.PhysicalLayer, m_layer))
                m_structure.PhysicalLayer = null;
            m_layer = null;
            m_structure = null;
        }
    }

    /// <summary>
    /// Layer einer Standortstruktur: Punkt- und Textlayer über einer schreibgeschützten Punktstruktur,
    /// die bei jeder Abfrage aus den aktuellen Standorten entsteht.
    /// </summary>
    public class LatLonAdapterPhysicalLayer : GenericPseudoPhysicalLayer<LatLonAdapterStructure>
    {
        public LatLonAdapterPhysicalLayer(LatLonAdapterStructure structure, IPhysicalMap pm)
            : base(structure, pm)
        {
        }

        public override IEnumerable<ILogicalLayer> GetLogicalLayers(EnumerateLogicalLayerArgs args)
        {
            if (Structure == null)
                return new ILogicalLayer[0];
            // A new read-only point structure is built from the current elements on each call, so
            // the logical layers reflect the source at query time, with points in WGS84.
            var points = new PointStructurePhysicalLayer(Structure.CreatePointStructure(), PhysicalMap);
            return points.GetLogicalLayers(args);
        }
    }
}
