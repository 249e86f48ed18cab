using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using BriveVik.Common.ComponentModel.ReadyStatePattern;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Indexing;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Collections;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Projection;

namespace BriveVik.Maps.Aggregation.Physical.PointStructures
{
    /// <summary>
    /// Ein Punkt wurde der Punktstruktur hinzugefügt oder geändert.
    /// </summary>
    public class PointStructureModifiedEventArgs : EventArgs
    {
        public PointStructureModifiedEventArgs(object key)
        {
            Key = key;
        }

        public object Key { get; private set; }
    }

    /// <summary>
    /// Punktstruktur (z. B. Kundenebene): eine Menge benannter Punkte mit Schlüssel, deren Lage in
    /// geographischen Koordinaten (WGS84) gespeichert ist. Die Punkte werden über
    /// <see cref="GetDataWriter"/> angelegt und geändert.
    /// </summary>
    public abstract class PointStructureBase : IDynamicGeographicStructure, IReadyState, IXmlSerializable, IDisposable, IInfiniteMaskOutbound
    {
        #region Elementdaten

        /// <summary>
        /// Daten eines Punktes
        /// </summary>
        public interface IElementData
        {
            object Key { get; }
            string Name { get; }

            /// <summary>
            /// Lage in WGS84 (X = Länge, Y = Breite); leer, wenn der Punkt nicht platziert ist
            /// </summary>
            PointF LatLon { get; }
        }

        /// <summary>
        /// Schreibzugriff auf die Punkte
        /// </summary>
        public interface IElementDataWriter
        {
            bool AddElement(object key);
            bool RemoveElement(object key);
            void SetElementName(object key, string name);
            void SetElementKey(object key, object newKey);
            void SetElementLatLonParentPlacement(object key, PointF latLon);
        }

        private sealed class ElementData : IElementData
        {
            public object Key { get; set; }
            public string Name { get; set; }
            public PointF LatLon { get; set; }
        }

        private sealed class DataWriter : IElementDataWriter
        {
            private readonly PointStructureBase m_owner;

            public DataWriter(PointStructureBase owner)
            {
                m_owner = owner;
            }

            public bool AddElement(object key)
            {
                return m_owner.InternalAddElement(key);
            }

            public bool RemoveElement(object key)
            {
                return m_owner.InternalRemoveElement(key);
            }

            public void SetElementName(object key, string name)
            {
                var ed = m_owner.Find(key);
                if (ed == null)
                    throw new ArgumentException(string.Format("Unbekannter Schlüssel {0}", key));
                ed.Name = name;
                m_owner.OnElementsChanged();
            }

            public void SetElementKey(object key, object newKey)
            {
                m_owner.InternalChangeKey(key, newKey);
            }

            public void SetElementLatLonParentPlacement(object key, PointF latLon)
            {
                var ed = m_owner.Find(key);
                if (ed == null)
                    throw new ArgumentException(string.Format("Unbekannter Schlüssel {0}", key));
                ed.LatLon = latLon;
                m_owner.OnElementsChanged();
            }
        }

        #endregion

        private readonly List<ElementData> m_elements = new List<ElementData>();
        private IndexToKeyMapper m_keyToIndexMapper = new IndexToKeyMapper();
        private readonly Dictionary<string, string> m_entityNames = new Dictionary<string, string>();
        private SpatialReference m_projectionSettings;
        private bool m_disposed;

        protected PointStructureBase()
        {
            Name = Guid.NewGuid().ToString();
        }

        #region Ereignisse

        public event EventHandler ReadyStateChanged;
        public event EventHandler PhysicalMapChanged;
        public event EventHandler<PointStructureModifiedEventArgs> PointAdded;

        protected void RaiseReadyStateChanged()
        {
            if (ReadyStateChanged != null)
                ReadyStateChanged(this, EventArgs.Empty);
        }

        protected void RaisePhysicalMapChanged()
        {
            if (PhysicalMapChanged != null)
                PhysicalMapChanged(this, EventArgs.Empty);
        }

        #endregion

        #region Eigenschaften

        public virtual string Name { get; set; }

        public virtual string Caption { get; set; }

        private readonly List<string> m_matchingDmxFiles = new List<string>();

        /// <summary>
        /// Dateinamen der Kartengrundlagen (.dmx), zu denen die Struktur passt
        /// </summary>
        public List<string> MatchingDmxFiles
        {
            get { return m_matchingDmxFiles; }
        }

        public bool ReadOnly { get; set; }

        private PolyPolygonF m_maskOutbound;

        /// <summary>
        /// Begrenzung der sonst unendlichen Maske der Punkte (gesetzt von "Begrenzung der Root-Punkte
        /// festlegen"); null heißt keine Begrenzung. Eine Begrenzung ohne Fläche ist nicht erlaubt.
        /// </summary>
        public PolyPolygonF MaskOutbound
        {
            get { return m_maskOutbound; }
            set
            {
                if (Equals(m_maskOutbound, value))
                    return;
                if (value != null && value.Area == 0)
                    throw new ArgumentException("Die Begrenzung darf nicht leer sein!");
                m_maskOutbound = value;
                RaisePhysicalMapChanged();
            }
        }

        public virtual bool Ready
        {
            get { return !m_disposed; }
        }

        public ILayerElements Elements
        {
            get { return new PointStructureElements(this); }
        }

        public IPhysicalLayer PhysicalLayer { get; set; }

        public Type KeyType
        {
            get
            {
                var first = m_elements.FirstOrDefault(e => e.Key != null);
                return first == null ? typeof(string) : first.Key.GetType();
            }
        }

        /// <summary>
        /// Koordinatensystem, in dem die Struktur ihre Punkte liefert (Vorgabe WGS84)
        /// </summary>
        public SpatialReference ProjectionSettings
        {
            get { return m_projectionSettings ?? SpatialReference.LatLonWGS84; }
            set { m_projectionSettings = value; }
        }

        /// <summary>
        /// Umrechnung aus <see cref="ProjectionSettings"/> nach WGS84
        /// </summary>
        public BriveVik.Projection.Projection ToWgs84Projection
        {
            get { return ProjectionCache.Instance.Get(ProjectionSettings, SpatialReference.LatLonWGS84); }
        }

        private BriveVik.Projection.Projection FromWgs84Projection
        {
            get { return ProjectionCache.Instance.Get(SpatialReference.LatLonWGS84, ProjectionSettings); }
        }

        /// <summary>
        /// Ausdehnung aller platzierten Punkte in <see cref="ProjectionSettings"/>
        /// </summary>
        public RectangleF ParentPlacement
        {
            get
            {
                bool first = true;
                float x0 = 0, y0 = 0, x1 = 0, y1 = 0;
                foreach (var ed in m_elements)
                {
                    if (ed.LatLon.IsEmpty)
                        continue;
                    PointF p = GetPosition(ed);
                    if (first)
                    {
                        x0 = x1 = p.X;
                        y0 = y1 = p.Y;
                        first = false;
                    }
                    else
                    {
                        x0 = Math.Min(x0, p.X);
                        y0 = Math.Min(y0, p.Y);
                        x1 = Math.Max(x1, p.X);
                        y1 = Math.Max(y1, p.Y);
                    }
                }
                return first ? RectangleF.Empty : new RectangleF(x0, y0, x1 - x0, y1 - y0);
            }
        }

        public IndexToKeyMapper KeyToIndexMapper
        {
            get { return m_keyToIndexMapper; }
        }

        /// <summary>
        /// Nächster freier numerischer Schlüssel
        /// </summary>
        public object NextFreeKey
        {
            get
            {
                long max = 0;
                foreach (var ed in m_elements)
                {
                    long n;
                    if (long.TryParse(Convert.ToString(ed.Key, System.Globalization.CultureInfo.InvariantCulture), out n))
                        max = Math.Max(max, n);
                }
                return (max + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        #endregion

        #region Namen

        public string GetEntityName(EntityNameArgs args)
        {
            string name;
            if (m_entityNames.TryGetValue(Convert.ToString(args), out name) && !string.IsNullOrEmpty(name))
                return name;
            if (m_entityNames.TryGetValue(Convert.ToString(EntityNameArgs.Plural), out name) && !string.IsNullOrEmpty(name))
                return name;
            return Equals(args, EntityNameArgs.Plural) ? "Punkte" : "Punkt";
        }

        public void SetEntityName(EntityNameArgs args, string name)
        {
            m_entityNames[Convert.ToString(args)] = name;
        }

        #endregion

        #region Elemente

        public uint GetElementCount()
        {
            return (uint)m_elements.Count;
        }

        public IElementData GetElementData(uint n)
        {
            return n < m_elements.Count ? m_elements[(int)n] : null;
        }

        /// <summary>
        /// Laufende Nummer des Punktes oder uint.MaxValue, wenn der Schlüssel unbekannt ist
        /// </summary>
        public uint KeyToIndex(object key)
        {
            int n = m_keyToIndexMapper.KeyToIndex(key);
            return n < 0 ? uint.MaxValue : (uint)n;
        }

        /// <summary>
        /// Lage des Punktes in <see cref="ProjectionSettings"/>
        /// </summary>
        public PointF GetPosition(IElementData ed)
        {
            if (ed == null || ed.LatLon.IsEmpty)
                return PointF.Empty;
            if (ProjectionComparer.Instance.Equals(ProjectionSettings, SpatialReference.LatLonWGS84))
                return ed.LatLon;
            return FromWgs84Projection.Transform(ed.LatLon);
        }

        public IElementDataWriter GetDataWriter()
        {
            return ReadOnly ? null : new DataWriter(this);
        }

        /// <summary>
        /// Schlüssel der Punkte, die im Rechteck (in <see cref="ProjectionSettings"/>) liegen
        /// </summary>
        public IEnumerable GetPointsInRect(RectangleF rect)
        {
            var result = new List<object>();
            foreach (var ed in m_elements)
            {
                if (ed.LatLon.IsEmpty)
                    continue;
                PointF p = GetPosition(ed);
                if (p.X >= rect.Left && p.X <= rect.Right && p.Y >= rect.Top && p.Y <= rect.Bottom)
                    result.Add(ed.Key);
            }
            return result;
        }

        /// <summary>
        /// Maske aus kleinen Quadraten um die Punkte der angegebenen Schlüssel
        /// </summary>
        public IMask GetMask(IEnumerable keys)
        {
            RectangleF all = ParentPlacement;
            float d = Math.Max(all.Width, all.Height) / 10000f;
            if (d <= 0)
                d = 1e-6f;
            var pp = new PolyPolygonF();
            if (keys != null)
            {
                foreach (object key in keys)
                {
                    var ed = Find(key);
                    if (ed == null || ed.LatLon.IsEmpty)
                        continue;
                    PointF p = GetPosition(ed);
                    pp.Add(new PolyPolygonF(new RectangleF(p.X - d, p.Y - d, 2 * d, 2 * d)));
                }
            }
            return new Masks.PointStructureDefinedMask(keys, this, pp);
        }

        private ElementData Find(object key)
        {
            uint n = KeyToIndex(key);
            return n == uint.MaxValue ? null : m_elements[(int)n];
        }

        private bool InternalAddElement(object key)
        {
            if (key == null || key is DBNull || m_keyToIndexMapper.ContainsKey(key))
                return false;
            m_elements.Add(new ElementData { Key = key });
            m_keyToIndexMapper.AddKey(key);
            OnElementsChanged();
            if (PointAdded != null)
                PointAdded(this, new PointStructureModifiedEventArgs(key));
            return true;
        }

        private bool InternalRemoveElement(object key)
        {
            uint n = KeyToIndex(key);
            if (n == uint.MaxValue)
                return false;
            m_elements.RemoveAt((int)n);
            var mapper = new IndexToKeyMapper();
            mapper.AddKeys(m_elements.Select(e => e.Key));
            m_keyToIndexMapper = mapper;
            OnElementsChanged();
            return true;
        }

        private void InternalChangeKey(object key, object newKey)
        {
            var ed = Find(key);
            if (ed == null)
                throw new ArgumentException(string.Format("Unbekannter Schlüssel {0}", key));
            if (newKey == null || newKey is DBNull || m_keyToIndexMapper.ContainsKey(newKey))
                throw new ArgumentException(string.Format("Schlüssel {0} ist ungültig oder schon vergeben", newKey));
            ed.Key = newKey;
            var mapper = new IndexToKeyMapper();
            mapper.AddKeys(m_elements.Select(e => e.Key));
            m_keyToIndexMapper = mapper;
            OnElementsChanged();
        }

        protected virtual void OnElementsChanged()
        {
            RaisePhysicalMapChanged();
        }

        #endregion

        #region Xml

        public XmlSchema GetSchema()
        {
            return null;
        }

        public virtual void ReadXml(XmlReader reader)
        {
            var xmlH = new LTXmlReaderHelper(reader);
            Name = xmlH.GetAttribute("Name", Name);
            Caption = xmlH.GetAttribute("Caption");
            string ro = xmlH.GetAttribute("ReadOnly");
            bool b;
            if (!string.IsNullOrEmpty(ro) && bool.TryParse(ro, out b))
                ReadOnly = b;
            xmlH.AddCustomHandler("Point", ReadXml_Point);
            xmlH.AddReadPolygonHandler("MaskOutbound", poly => { m_maskOutbound = poly; });
            xmlH.ReadElements();
        }

        private void ReadXml_Point(XmlReader reader)
        {
            var xmlH = new LTXmlReaderHelper(reader);
            string key = xmlH.GetAttribute("Key");
            string name = xmlH.GetAttribute("Name");
            float lon, lat;
            float.TryParse(xmlH.GetAttribute("Lon"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out lon);
            float.TryParse(xmlH.GetAttribute("Lat"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out lat);
            xmlH.ReadElements();
            if (key == null || m_keyToIndexMapper.ContainsKey(key))
                return;
            m_elements.Add(new ElementData { Key = key, Name = name, LatLon = new PointF(lon, lat) });
            m_keyToIndexMapper.AddKey(key);
        }

        public virtual void WriteXml(XmlWriter writer)
        {
            var xmlH = new LTXmlWriterHelper(writer);
            xmlH.WriteAttributeString("Name", Name);
            xmlH.WriteAttributeString("Caption", Caption);
            writer.WriteAttributeString("ReadOnly", ReadOnly.ToString());
            foreach (var ed in m_elements)
            {
                writer.WriteStartElement("Point");
                writer.WriteAttributeString("Key", Convert.ToString(ed.Key, System.Globalization.CultureInfo.InvariantCulture));
                if (ed.Name != null)
                    writer.WriteAttributeString("Name", ed.Name);
                writer.WriteAttributeString("Lon", ed.LatLon.X.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
                writer.WriteAttributeString("Lat", ed.LatLon.Y.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
                writer.WriteEndElement();
            }
            if (m_maskOutbound != null)
                new LTXmlWriterHelper(writer).WritePolygon("MaskOutbound", m_maskOutbound);
        }

        #endregion

        public virtual void Dispose()
        {
            if (m_disposed)
                return;
            m_disposed = true;
            RaiseReadyStateChanged();
            ReadyStateChanged = null;
            PhysicalMapChanged = null;
            PointAdded = null;
        }

        public override string ToString()
        {
            return Caption ?? Name;
        }
    }
}
