/*
 * Converts an IXmlSerializable to XML text and back again. ToXmlString writes a document whose
 * root is "object" with a single "obj_data" child; that child carries the Type attribute written
 * by LTXmlWriterHelper. One FromXmlString overload reads such text into a new object, and the
 * other fills an existing object through its own ReadXml. Both read through EvtaRix and
 * LTXmlReaderHelper.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace BriveVik.Common.Xml
{
    /// <summary>
    /// Konvertiert Objekte in Xml-Struktur und umgekehrt. Dabei müssen die
    /// Objekte das Interface IXmlSerializable implementieren
    /// </summary>
    public static class ObjectToStringConverter
    {
        public static String ToXmlString(IXmlSerializable obj, IServiceProvider serviceProvider)
        {
            using (StringWriter writer = new StringWriter())
            {
                using (LTXmlTextWriter Lwriter = new LTXmlTextWriter(writer))
                {
                    Lwriter.ServiceProvider = serviceProvider;
                    Lwriter.Formatting = Formatting.Indented;
                    // Over a StringWriter, whose encoding is UTF-16, the declaration states
                    // utf-16.
                    Lwriter.WriteStartDocument();

                    LTXmlWriterHelper helper = new LTXmlWriterHelper(Lwriter);
                    Lwriter.WriteStartElement("object");
                    // "obj_data" is the element name that both FromXmlString overloads look for.
                    helper.Write("obj_data", obj);
                    Lwriter.WriteEndElement();
                    Lwriter.WriteEndDocument();

                    return writer.ToString();
                }
            }
        }

        public static IXmlSerializable FromXmlString(String s, IServiceProvider serviceProvider)
        {
            // Null or empty input returns null. Any other input must have the layout that
            // ToXmlString produces.
            if (String.IsNullOrEmpty(s))
                return null;

            IXmlSerializable obj = null;
            using (StringReader reader = new StringReader(s))
            {
                using (EvtaRix Lreader = new EvtaRix(reader))
                {
                    Lreader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
                    // The provider is set on the reader, so the reader's GetService passes
                    // requests on to it.
                    Lreader.ServiceProvider = serviceProvider;

                    LTXmlReaderHelper helper = new LTXmlReaderHelper(Lreader);

                    helper.ReadElements(null);
                    obj = helper.Read("obj_data", null);

                    return obj;
                }
            }
        }

        public static void FromXmlString(String s, IXmlSerializable obj, IServiceProvider serviceProvider = null)
        {
            // Unlike the other overload, empty input throws here rather than returning null.
            if (String.IsNullOrEmpty(s))
                throw new Exception("Not a valid serialized string");
            using (StringReader reader = new StringReader(s))
            {
                using (EvtaRix Lreader = new EvtaRix(reader))
                {
                    Lreader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
                    LTXmlReaderHelper helper = new LTXmlReaderHelper(Lreader);
                    // In this overload the provider goes to the helper rather than to the reader.
                    helper.ServiceProvider = serviceProvider;
                    // The existing obj reads the obj_data element itself, so no new instance is
                    // returned.
                    helper.AddCustomHandler("obj_data", new XmlReaderDelegate(obj.ReadXml));
                    helper.ReadElements(null);
                }
            }
        }
    }
}
