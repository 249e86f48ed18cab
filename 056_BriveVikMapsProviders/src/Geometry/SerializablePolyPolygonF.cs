/*
 * Wraps a PolyPolygonF so that XmlSerializer can handle it through IXmlSerializable. A null shape
 * is written as only an IsNullPolygon attribute, and any other shape is passed to
 * PolygonSerializer.Instance. Implicit conversions let callers use the wrapper and the shape in
 * place of each other.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using BriveVik.Common.Xml;
using BriveVik.Geometry;

namespace BriveVik.Maps.Providers.Geometry
{
    public class SerializablePolyPolygonF : IXmlSerializable
    {
        public SerializablePolyPolygonF()
        {
            // The parameterless constructor, which XmlSerializer needs, starts with an empty shape
            // and not null.
            InnerPolyPolygon = new PolyPolygonF();
        }

        public SerializablePolyPolygonF(PolyPolygonF polyPolygonF)
        {
            // Keeps the given instance, which may be null; WriteXml then writes the null marker.
            InnerPolyPolygon = polyPolygonF;
        }

        public PolyPolygonF InnerPolyPolygon { get; private set; }

        public XmlSchema GetSchema() => null; // XML Schema information is not needed when Serializing an object.

        public void ReadXml(XmlReader reader)
        {
            var xmlHelper = new LTXmlReaderHelper(reader);

            bool bTmp = xmlHelper.GetAttribute("IsNullPolygon", false);
            // The null marker is checked before any SerMode is read, because a null shape was
            // written with no mode.
            if (bTmp)
            {
                InnerPolyPolygon = null;

                xmlHelper.ReadElements((XmlReaderDelegate)null);
            }
            else
            {
                InnerPolyPolygon = PolygonSerializer.Instance.ReadPolyPolygon(reader);
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            if (InnerPolyPolygon == null)
            {
                var xmlHelper = new LTXmlWriterHelper(writer);

                bool bNull = true;
                // Only this attribute is written; no mode or shape data follow it.
                xmlHelper.WriteAttributeString("IsNullPolygon", bNull);
            }
            else
            {
                PolygonSerializer.Instance.Write(InnerPolyPolygon, writer);
            }
        }

        public static implicit operator SerializablePolyPolygonF(PolyPolygonF polyPolygon) => new SerializablePolyPolygonF(polyPolygon);

        /// <summary>
        /// A null wrapper converts to null instead of throwing.
        /// </summary>
        public static implicit operator PolyPolygonF(SerializablePolyPolygonF serPolyPolygon) => serPolyPolygon?.InnerPolyPolygon;
    }
}
