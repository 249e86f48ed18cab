/*
 * Converts a Pen to and from an XML string, storing it in a single element named default_pen under
 * a pen root.
 */
using BriveVik.Common.Graphics;
using BriveVik.Common.Xml;
using BriveVik.Drawing;

namespace BriveVik.Common.Xml.Special
{
    public static class PenSerializerExtensions
    {
        public static string PenToStringRepresentation(this Pen p)
        {
            XmlStringWriterHelper hlp = new XmlStringWriterHelper("pen");
            var r = hlp.PrepareWrite();
            r.Write("default_pen", p);
            return hlp.EndWrite();
        }

        public static Pen StringRepresentationToPen(string s)
        {
            if (string.IsNullOrEmpty(s))
                return null;
            Pen p = null;
            XmlStringReaderHelper reader = new XmlStringReaderHelper(ReaderWriterStates.BeforeReadWriteElements);
            LTXmlReaderHelper r = reader.PrepareRead(s);
            // p is set only through this callback, so null comes back if it has not run by the
            // time EndRead returns.
            r.ReadDelayed("default_pen", x => p = x);
            reader.EndRead();
            return p;
        }
    }
}
