/*
 * Wraps a PolyPolylineF so that XmlSerializer can handle it through IXmlSerializable. WriteXml
 * writes only an IsNullPolyline attribute for a null shape and otherwise passes the shape to
 * PolylineSerializer.Instance. ReadXml checks that attribute first and otherwise reads through the
 * same serializer.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using BriveVik.Geometry;

namespace BriveVik.Maps.Providers.Geometry
{
    public class SerializablePolyPolylineF : IXmlSerializable
    {
        #region Constructors

        public SerializablePolyPolylineF()
        {
            // The parameterless constructor, which XmlSerializer needs, starts with an empty
            // polyline and not null.
            InnerPolyPolyline = new PolyPolylineF();
        }

        public SerializablePolyPolylineF(PolyPolylineF polyPolylineF)
        {
            // Keeps the given instance, which may be null; a null one is later written as the null
            // marker.
            InnerPolyPolyline = polyPolylineF;
        }

        #endregion Constructors

        public PolyPolylineF InnerPolyPolyline { get; private set; }

        #region Methods

        public XmlSchema GetSchema() => null; // XML Schema information is not needed when Serializing an object.

        public void ReadXml(XmlReader reader)
        {
            var xmlHelper = new BriveVik.Common.Xml.LTXmlReaderHelper(reader);

            // A true attribute means nothing else was written, so no SerMode is looked for.
            bool bTmp = xmlHelper.GetAttribute("IsNullPolyline", false);
            if (bTmp)
            {
                InnerPolyPolyline = null;

                xmlHelper.ReadElements((BriveVik.Common.Xml.XmlReaderDelegate)null);
            }
            else
            {
                InnerPolyPolyline = PolylineSerializer.Instance.ReadPolyPolyline(reader);
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            if (InnerPolyPolyline == null)
            {
                var xmlHelper = new BriveVik.Common.Xml.LTXmlWriterHelper(writer);

                bool bNull = true;
                // Only the attribute is written for a null shape, which ReadXml reads back as a
                // null InnerPolyPolyline.
                xmlHelper.WriteAttributeString("IsNullPolyline", bNull);
            }
            else
            {
                PolylineSerializer.Instance.Write(InnerPolyPolyline, writer);
            }
        }

        #endregion Methods

        /// <summary>
        /// Each conversion creates a new wrapper around the same polyline instance.
        /// </summary>
        public static implicit operator SerializablePolyPolylineF(PolyPolylineF polyPolyline) => new SerializablePolyPolylineF(polyPolyline);

        /// <summary>
        /// A null wrapper converts to null instead of throwing.
        /// </summary>
        public static implicit operator PolyPolylineF(SerializablePolyPolylineF serPolyPolyline) => serPolyPolyline?.InnerPolyPolyline;
    }
}
