/*
 * Writes polylines to XML in the same way as PolygonSerializer: a SerMode tag from the instance
 * mode, then PolylineBinarySerializer for Legacy or WKTPolygonSerializer otherwise. Reading
 * follows the stored SerMode, with Legacy as the fallback.
 */
using System.Xml;

using BriveVik.Common.Xml;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.Geometry.Internal;

namespace BriveVik.Maps.Providers.Geometry
{
    public class PolylineSerializer
    {
        public static PolylineSerializer Instance { get; } = new PolylineSerializer();

        /// <summary>
        /// Kept apart from the polygon default, so the two kinds of shape can be written in
        /// different modes.
        /// </summary>
        public static PolygonSerializerModes DefaultPolylineSerializerMode { get; set; } = PolygonSerializerModes.WKT;

        public PolygonSerializerModes PolylineSerializerMode { get; set; } = DefaultPolylineSerializerMode;

        public void Write(PolyPolylineF fPoly, XmlWriter writer)
        {
            var xmlHelper = new LTXmlWriterHelper(writer);

            xmlHelper.WriteEnumValue<PolygonSerializerModes>("SerMode", PolylineSerializerMode);

            if (PolylineSerializerMode == PolygonSerializerModes.Legacy)
            {
                PolylineBinarySerializer.Instance.Write(fPoly, writer);
            }
            else
            {
                WKTPolygonSerializer.Instance.Write(fPoly, writer);
            }
        }

        public PolyPolylineF ReadPolyPolyline(XmlReader reader)
        {
            var xmlHelper = new LTXmlReaderHelper(reader);

            // Chosen from the data, not from PolylineSerializerMode, so data written in either
            // mode can be read.
            PolygonSerializerModes serMode = xmlHelper.GetEnumValue("SerMode", PolygonSerializerModes.Legacy);
            if (serMode == PolygonSerializerModes.Legacy)
            {
                return PolylineBinarySerializer.Instance.Read(reader);
            }
            else
            {
                return WKTPolygonSerializer.Instance.ReadPolyPolyline(reader);
            }
        }
    }
}
