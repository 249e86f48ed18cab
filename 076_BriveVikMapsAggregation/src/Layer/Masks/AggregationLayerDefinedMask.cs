using System.Collections.Generic;
using System.Linq;
using System.Xml;
using BriveVik.Common.Xml;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;

namespace BriveVik.Maps.Aggregation.Layer.Masks
{
    /// <summary>
    /// Mask made of districts (elements) of one aggregation structure: the element keys are kept
    /// as filter, the shape is their union. Saved with the structure's name; after loading, the
    /// plugin links the structure again by that name.
    /// </summary>
    public class AggregationLayerDefinedMask : ElementFilterMask
    {
        private AggregationStructure m_struktur;
        private string m_strukturName;

        public AggregationLayerDefinedMask()
        {
        }

        /// <summary>
        /// The shape is the union of the elements' areas.
        /// </summary>
        public AggregationLayerDefinedMask(IEnumerable<object> keys, AggregationStructure struktur)
            : this(keys, struktur, UnionOfAreas(keys, struktur))
        {
        }

        public AggregationLayerDefinedMask(IEnumerable<object> keys, AggregationStructure struktur, PolyPolygonF mask)
        {
            List<object> l = keys.ToList();
            ElementFilter = new ListElementFilter2(l, l.Count > 0 ? l[0].GetType() : typeof(object));
            Mask = mask;
            Struktur = struktur;
            if (struktur != null)
                ProjectionSettings = struktur.ProjectionSettings;
        }

        private static PolyPolygonF UnionOfAreas(IEnumerable<object> keys, AggregationStructure struktur)
        {
            var pp = new PolyPolygonF();
            if (struktur == null)
                return pp;
            foreach (object key in keys)
            {
                PolyPolygonF shape = struktur.GetAreaShape(key);
                if (shape != null)
                    pp.Add(shape);
            }
            return pp;
        }

        /// <summary>
        /// The structure the keys belong to; null until it is linked after loading.
        /// </summary>
        public AggregationStructure Struktur
        {
            get { return m_struktur; }
            set
            {
                m_struktur = value;
                if (value != null)
                    m_strukturName = value.Name;
            }
        }

        public string StrukturName
        {
            get { return m_strukturName; }
        }

        protected override void CloneMembers(SimpleMask copySrc)
        {
            base.CloneMembers(copySrc);
            var src = (AggregationLayerDefinedMask)copySrc;
            m_struktur = src.m_struktur;
            m_strukturName = src.m_strukturName;
        }

        /// <summary>
        /// Filters are merged only with masks of the same structure, since keys of other
        /// structures mean other areas.
        /// </summary>
        protected override bool MayMergeFilter(IMask mask)
        {
            var am = mask as AggregationLayerDefinedMask;
            if (am == null || am.StrukturName != StrukturName)
                return false;
            return base.MayMergeFilter(mask);
        }

        /// <summary>
        /// For a layer of the same structure, the mask itself; else none.
        /// </summary>
        public override IMask GetAlternativeMask(ILogicalLayer l)
        {
            var al = l as AggregationBaseLayer;
            if (al != null && m_struktur != null && al.Structure == m_struktur)
                return this;
            return null;
        }

        public override void ReadXml(XmlReader reader)
        {
            var r = new LTXmlReaderHelper(reader);
            m_strukturName = r.GetAttribute("StrukturName", m_strukturName);
            r.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer)
        {
            var w = new LTXmlWriterHelper(writer);
            w.WriteAttributeString("StrukturName", m_strukturName);
            w.WriteBaseClass(base.WriteXml);
        }
    }
}
