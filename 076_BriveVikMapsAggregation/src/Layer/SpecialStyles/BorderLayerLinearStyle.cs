using System.Xml;
using BriveVik.Common.Xml;
using BriveVik.Maps.Layout.Styles;

namespace BriveVik.Maps.Aggregation.Layer.SpecialStyles
{
    /// <summary>
    /// Line style of the district borders, with its own legend entry: whether it is listed and
    /// the text it is listed with (the layer's default text unless the user set one).
    /// </summary>
    public class BorderLayerLinearStyle : BasicLinearStyle
    {
        private bool m_sichtbarInLegende = true;
        private string m_bezeichnungInLegende;

        public bool SichtbarInLegende
        {
            get { return m_sichtbarInLegende; }
            set
            {
                if (m_sichtbarInLegende == value)
                    return;
                RaisePropertyChanging();
                m_sichtbarInLegende = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Set by the layer before the legend is built.
        /// </summary>
        public string DefaultBezeichnungInLegende { get; set; }

        /// <summary>
        /// An empty text falls back to <see cref="DefaultBezeichnungInLegende"/>.
        /// </summary>
        public string BezeichnungInLegende
        {
            get { return string.IsNullOrEmpty(m_bezeichnungInLegende) ? DefaultBezeichnungInLegende : m_bezeichnungInLegende; }
            set
            {
                // The default text is not stored, so it follows the layer's name.
                if (value == DefaultBezeichnungInLegende)
                    value = null;
                if (m_bezeichnungInLegende == value)
                    return;
                RaisePropertyChanging();
                m_bezeichnungInLegende = value;
                RaisePropertyChanged();
            }
        }

        public override object Clone()
        {
            var result = (BorderLayerLinearStyle)base.Clone();
            result.m_sichtbarInLegende = m_sichtbarInLegende;
            result.m_bezeichnungInLegende = m_bezeichnungInLegende;
            result.DefaultBezeichnungInLegende = DefaultBezeichnungInLegende;
            return result;
        }

        public override void ReadXml(XmlReader reader)
        {
            var r = new LTXmlReaderHelper(reader);
            m_sichtbarInLegende = r.GetAttribute(nameof(SichtbarInLegende), true);
            m_bezeichnungInLegende = r.GetAttribute(nameof(BezeichnungInLegende), (string)null);
            r.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer)
        {
            var w = new LTXmlWriterHelper(writer);
            w.WriteAttributeString(nameof(SichtbarInLegende), m_sichtbarInLegende);
            if (!string.IsNullOrEmpty(m_bezeichnungInLegende))
                w.WriteAttributeString(nameof(BezeichnungInLegende), m_bezeichnungInLegende);
            w.WriteBaseClass(base.WriteXml);
        }
    }
}
