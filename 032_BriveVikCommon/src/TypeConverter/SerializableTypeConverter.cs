/*
 * Turns any IXmlSerializable object into an XML string and back, using the project's XML string
 * writer and reader helpers. ConvertTo writes the object under the element name
 * "serialized_object", and ConvertFrom reads that same element back, so text made by one side is
 * what the other side expects. Only string is accepted in either direction. Any other type or
 * value throws NotSupportedException rather than being passed to the base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Serialization;
using BriveVik.Common.Xml;
using BriveVik.Common.Conversion;
using BriveVik.Common.Logging;

namespace BriveVik.Common.TypeConverter
{
    /// <summary>
    /// SerializableConverter serialisiert und deserialisiert alle Objekte, die die IXmlSerializable-Schnittstelle implementieren.
    /// </summary>
    public class SerializableTypeConverter : System.ComponentModel.StringConverter
    {
        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, CultureInfo culture, object value,
            Type destinationType)
        {
            if (destinationType != typeof(String))
                throw new NotSupportedException();
            if (!(value is IXmlSerializable))
                throw new NotSupportedException();
            IXmlSerializable ixmlobj = value as IXmlSerializable;
            return SerializableToStringRepresentation(ixmlobj);
        }
        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (!(value is String))
                throw new NotSupportedException();

            object toR = StringRepresentationToBrush((String)value);

            return toR;
        }


        #region internals

        private static string SerializableToStringRepresentation(IXmlSerializable obj)
        {
            XmlStringWriterHelper xsw = new XmlStringWriterHelper("xml");
            // The writer is used in the order PrepareWrite, Write, EndWrite, and the reader below
            // mirrors this with PrepareRead, Read, EndRead.
            LTXmlWriterHelper w = xsw.PrepareWrite();

            w.Write("serialized_object", obj);
            return xsw.EndWrite();
        }

        private static IXmlSerializable StringRepresentationToBrush(string s)
        {
            // Null or empty text gives null instead of being parsed as XML.
            if (String.IsNullOrEmpty(s))
                return null;

            IXmlSerializable toR = null;

            XmlStringReaderHelper xsr = new XmlStringReaderHelper(ReaderWriterStates.AfterReadWriteElements);
            LTXmlReaderHelper r = xsr.PrepareRead(s);
            // The element name must match the one written in SerializableToStringRepresentation,
            // or a round trip will not find the object.
            toR = r.Read<IXmlSerializable>("serialized_object");
            xsr.EndRead();
            return toR;

        }
        #endregion


    }
}
