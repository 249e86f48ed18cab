/*
 * Wraps a single point structure as a map with no file, whose one layer is a
 * PointStructurePhysicalLayer created in the constructor. Name, projection and bounds are read
 * straight from the structure, and IsOpen and BoundsAvailable depend only on the structure
 * reference being non-null. The constructor registers the layer on the structure if the structure
 * has none. Dispose removes that registration only while the structure still holds this map's
 * layer, then drops both references. Open only stores the connection string.
 */
using System.Collections.Generic;
using System.Threading;

using BriveVik.Drawing;
using BriveVik.Maps.Providers;
using BriveVik.Projection;

namespace BriveVik.Maps.Aggregation.Physical.PointStructures
{
    /// <summary>
    /// Physische Karte ohne Datei, die genau eine Punktstruktur als einzigen Layer enthält. Sie ist immer
    /// geöffnet; Projektion und Umriss kommen von der Struktur.
    /// </summary>
    public class PointStructurePhysicalMap : IPhysicalMap
    {
        /// <summary>
        /// One format descriptor is shared by all instances; its factory delegate returns null for
        /// any arguments, and its capabilities are None.
        /// </summary>
        private static readonly IGeoDataFormat s_format = new GenericGeoDataFormat(
            "EMPointStructure", "Punktebene", _args => null, GeoFormatCapabilities.None);

        private PointStructureBase m_structure;
        private PointStructurePhysicalLayer m_layer;

        public PointStructurePhysicalMap(PointStructureBase structure)
        {
            m_structure = structure;
            // The layer is created even for a null structure, so PhysicalLayers still yields it
            // while IsOpen is false.
            m_layer = new PointStructurePhysicalLayer(structure, this);
            // Eine Struktur ohne physischen Layer zeigt ab jetzt diesen.
            if (structure != null && structure.PhysicalLayer == null)
                structure.PhysicalLayer = m_layer;
        }

        public string Name
        {
            // Falls back to the structure's ToString text when its Name is null.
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
                // After Dispose the layer is null, so the enumeration yields nothing.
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
            get { return m_structure == null ? RectangleF.Empty : m_structure.ParentPlacement; }
        }

        /// <summary>
        /// Kompatibel sind nur Karten derselben Struktur.
        /// </summary>
        public bool IsCompatibleTo(IPhysicalMap other)
        {
            var o = other as PointStructurePhysicalMap;
            // Compatibility is identity of the structure instance, not of the map, so two maps
            // over one structure match. After Dispose both references are null, so two disposed
            // maps of this type also match.
            return o != null && ReferenceEquals(o.m_structure, m_structure);
        }

        public void Dispose()
        {
            // The reference check keeps this map from unregistering a layer that another map set
            // on the structure.
            if (m_structure != null && ReferenceEquals(m_structure.PhysicalLayer, m_layer))
                m_structure.PhysicalLayer = null;
            m_layer = null;
            m_structure = null;
        }
    }
}
