/*
 * Writes polygon shapes to XML and reads them back, tagging each with a SerMode value so the
 * reader picks the matching format. Writing uses the instance's PolygonSerializerMode: Legacy goes
 * to ElleMexPolygonBinarySerializer, and any other mode goes to WKTPolygonSerializer. Reading
 * ignores the instance mode and follows the stored SerMode, with Legacy as the fallback value.
 */
using System.Xml;

using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.Geometry.Internal;

namespace BriveVik.Maps.Providers.Geometry
{
    public class PolygonSerializer
    {
        /// <summary>
        /// The shared instance sets its mode once, when it is created; later changes to
        /// DefaultPolygonSerializerMode do not reach it.
        /// </summary>
        public static PolygonSerializer Instance { get; } = new PolygonSerializer();

        public static PolygonSerializerModes DefaultPolygonSerializerMode { get; set; } = PolygonSerializerModes.WKT;

        /// <summary>
        /// Copied from the static default at construction; changing it affects only this instance's
        /// writes.
        /// </summary>
        public PolygonSerializerModes PolygonSerializerMode { get; set; } = DefaultPolygonSerializerMode;

        public void Write(PolyPolygonF fPoly, XmlWriter writer)
        {
            var xmlHelper = new LTXmlWriterHelper(writer);

            // The mode is written before the shape so the reading side can choose the same format.
            xmlHelper.WriteEnumValue<PolygonSerializerModes>("SerMode", PolygonSerializerMode);

            if (PolygonSerializerMode == PolygonSerializerModes.Legacy)
            {
                ElleMexPolygonBinarySerializer.Instance.Write(fPoly, writer);
            }
            else
            {
                WKTPolygonSerializer.Instance.Write(fPoly, writer);
            }
        }

        public void Write(PolygonF fPoly, XmlWriter writer)
        {
            var xmlHelper = new LTXmlWriterHelper(writer);

            xmlHelper.WriteEnumValue<PolygonSerializerModes>("SerMode", PolygonSerializerMode);

            if (PolygonSerializerMode == PolygonSerializerModes.Legacy)
            {
                ElleMexPolygonBinarySerializer.Instance.Write(fPoly, writer);
            }
            else
            {
                // In the non-Legacy path a single polygon is cast to PolyPolygonF, which is why
                // ReadPolygon has to unwrap one polygon again.
                WKTPolygonSerializer.Instance.Write((PolyPolygonF)fPoly, writer);
            }
        }

        public PolyPolygonF ReadPolyPolygon(XmlReader reader)
        {
            var xmlHelper = new LTXmlReaderHelper(reader);

            // The mode comes from the data; Legacy is the fallback passed in.
            PolygonSerializerModes serMode = xmlHelper.GetEnumValue("SerMode", PolygonSerializerModes.Legacy);
            if (serMode == PolygonSerializerModes.Legacy)
            {
                return ElleMexPolygonBinarySerializer.Instance.ReadPolyPolygon(reader);
            }

            return WKTPolygonSerializer.Instance.ReadPolyPolygon(reader);
        }

        public PolygonF ReadPolygon(XmlReader reader)
        {
            var xmlHelper = new LTXmlReaderHelper(reader);

            // As in ReadPolyPolygon, the mode comes from the data, not from the PolygonSerializerMode property.
            PolygonSerializerModes serMode = xmlHelper.GetEnumValue("SerMode", PolygonSerializerModes.Legacy);
            if (serMode == PolygonSerializerModes.Legacy)
            {
                return ElleMexPolygonBinarySerializer.Instance.ReadPolygon(reader);
            }

            PolyPolygonF pp = WKTPolygonSerializer.Instance.ReadPolyPolygon(reader);
            TraceHelper.Assert((pp.PolygonCount <= 1), "Expected exactly one polygon in WKTPolygonSerializer.ReadPolygon");

            // Any count other than one, such as 0 or 2, yields a new empty PolygonF rather than
            // the first polygon.
            if (pp.PolygonCount != 1)
                return new PolygonF();
            return pp.GetPolygon(0);
        }
    }
}
