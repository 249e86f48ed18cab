/*
 * Writes an IXmlSerializable object to an indented XML string and reads such a string back into an
 * object. ConvertTo wraps the object in an element named serialized_object inside a root element
 * xml; StringRepresentationToBrush enters that root and reads the same element name back, so both
 * names must stay in step. Any other destination type, value type or source type throws
 * NotSupportedException.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using BriveVik.Common.Xml;
using System.IO;
using System.Xml;
using System.Xml.Serialization;


namespace BriveVik.Common.TypeConverter
{
    public class SerializableTypeConverter : StringConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType)
        {

            if (destinationType != typeof(string))
            {
                throw new NotSupportedException();
            }



            if (!(value is IXmlSerializable))
            {
                throw new NotSupportedException();
            }

            IXmlSerializable obj = value as IXmlSerializable;

            return SerializableToStringRepresentation(obj);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (!(value is string))
            {
                throw new NotSupportedException();
            }

            object brush = StringRepresentationToBrush((string)value);

            return brush;
        }


        private static string SerializableToStringRepresentation(
                System.Xml.Serialization.IXmlSerializable obj)
        {
            using (StringWriter sw = new StringWriter())
            {
                using (LTXmlTextWriter writer = new LTXmlTextWriter(sw))
                {
                    writer.Formatting = Formatting.Indented;

                    writer.WriteStartDocument();
                    LTXmlWriterHelper hlpr = new LTXmlWriterHelper(writer);
                    // The root element gives the document a single top-level node, which the
                    // reading side steps into before reading the object.
                    writer.WriteStartElement("xml");

                    hlpr.Write("serialized_object", obj);

                    writer.WriteEndElement();
                    writer.WriteEndDocument();

                    return sw.ToString(); ;
                }


            }
        }


        private static System.Xml.Serialization.IXmlSerializable StringRepresentationToBrush(
                string s)
        {
            // Null or empty text gives null instead of a parse attempt.
            if (string.IsNullOrEmpty(s))
            {
                return null;
            }
            using (StringReader sr = new StringReader(s))
            {
                using (EvtaRix reader = new EvtaRix(sr))
                {
                    // Whitespace is skipped so the indentation written by
                    // SerializableToStringRepresentation reaches the reader helper as no extra
                    // nodes.
                    reader.WhitespaceHandling = WhitespaceHandling.None;
                    LTXmlReaderHelper hlpr = new LTXmlReaderHelper(reader);

                    // In das erste Element rein:
                    hlpr.ReadElements(null);

                    System.Xml.Serialization.IXmlSerializable sz = hlpr.Read<System.Xml.Serialization.IXmlSerializable>("serialized_object");

                    return sz;
                }
            }
        }
    }

}
