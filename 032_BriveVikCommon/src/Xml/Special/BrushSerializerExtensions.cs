/*
 * Converts a Brush to an XML string and back, storing it under the "default_brush" element name,
 * which both methods must share for a round trip.
 */
using BriveVik.Common.Graphics;
using BriveVik.Drawing;

namespace BriveVik.Common.Xml.Special
{
    public static class BrushSerializerExtensions
    {
        public static string BrushToStringRepresentation(this Brush brush)
        {
            var writeHelper = new XmlStringWriterHelper("brush");
            var xml = writeHelper.PrepareWrite();
            xml.Write("default_brush", brush);
            string xmlDocument = writeHelper.EndWrite();
            return xmlDocument;
        }

        public static Brush? StringRepresentationToBrush(this string? s)
        {
            // Null or empty input yields null without any parsing.
            if (string.IsNullOrEmpty(s))
                return null;

            Brush br = null;
            var readHelper = new XmlStringReaderHelper(ReaderWriterStates.BeforeReadWriteElements);
            var xml = readHelper.PrepareRead(s);
            // The callback is the only place br is assigned, so if it never runs, null is
            // returned.
            xml.ReadDelayed("default_brush", af => br = af);
            readHelper.EndRead();
            return br;
        }
    }
}
