using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using BriveVik.Common.Xml;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.Masks;

namespace BriveVik.Maps.Aggregation.Physical.PointStructures.Masks
{
    /// <summary>
    /// Mask made of points of one point structure: the point keys are kept as filter. Saved with
    /// the structure's name; after loading, the plugin links the structure again by that name.
    /// </summary>
    public class PointStructureDefinedMask : ElementFilterMask
    {
        private PointStructureBase m_struktur;
        private string m_strukturName;

        public PointStructureDefinedMask()
        {
        }

        public PointStructureDefinedMask(IEnumerable keys, PointStructureBase struktur, PolyPolygonF mask)
        {
            List<object> l = keys == null ? new List<object>() : keys.Cast<object>().ToList();
            ElementFilter = new ListElementFilter2(l, l.Count > 0 ? l[0].GetType() : typeof(object));
            Mask = mask;
            Struktur = struktur;
            if (struktur != null)
                ProjectionSettings = struktur.ProjectionSettings;
        }

        public PointStructureBase Struktur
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

        /// <summary>
        /// Whether the point lies in the mask: by key when the mask was made from the same point
        /// structure, otherwise by its position in the mask's shape. No mask contains every point.
        /// </summary>
        public static bool Contains(IMask mask, PointStructureBase struktur, object key)
        {
            if (mask == null)
                return true;
            var pm = mask as PointStructureDefinedMask;
            if (pm != null && pm.Struktur == struktur && pm.ElementFilter != null)
                return pm.ElementFilter.Contains(key);
            if (mask.IsInfinite || mask.Mask == null || struktur == null)
                return true;
            uint n = struktur.KeyToIndex(key);
            if (n == uint.MaxValue)
                return false;
            var e = struktur.Elements[key];
            return e != null && mask.Mask.Contains(e.ParentPlacement.Center);
        }

        protected override void CloneMembers(SimpleMask copySrc)
        {
            base.CloneMembers(copySrc);
            var src = (PointStructureDefinedMask)copySrc;
            m_struktur = src.m_struktur;
            m_strukturName = src.m_strukturName;
        }

        protected override bool MayMergeFilter(IMask mask)
        {
            var pm = mask as PointStructureDefinedMask;
            if (pm == null || pm.StrukturName != StrukturName)
                return false;
            return base.MayMergeFilter(mask);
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
