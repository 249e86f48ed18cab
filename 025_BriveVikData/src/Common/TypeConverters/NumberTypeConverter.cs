using BriveVik.Common.Xml;
using BriveVik.Data.Common.Properties;
using BriveVik.Common.TypeConverter;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;



namespace BriveVik.Data.Common.TypeConverters
{
    /// <summary>
    /// Class NumberTypeConverter.
    /// </summary>
    public class NumberTypeConverter : TypeConverter, IFormatName, IFormatAlignment, IFormatString, IXmlSerializable
    {
        /// <summary>
        /// The m_ dezimalstellen
        /// </summary>
        protected int m_Dezimalstellen;
        /// <summary>
        /// The m_ tausendertrennzeichen
        /// </summary>
        protected bool m_Tausendertrennzeichen;
        /// <summary>
        /// The m_ additional text
        /// </summary>
        string m_AdditionalText;
        /// <summary>
        /// The m_ format string
        /// </summary>
        protected string m_FormatString;

        /// <summary>
        /// Initializes a new instance of the <see cref="NumberTypeConverter"/> class.
        /// </summary>
        public NumberTypeConverter()
        {
            // Defaults: two decimals with a thousands separator, for example "#,0.00".
            Reset();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NumberTypeConverter"/> class.
        /// </summary>
        /// <param name="dezimalstellen">The dezimalstellen.</param>
        /// <param name="tausenderTrennzeichen">if set to <c>true</c> [tausender trennzeichen].</param>
        public NumberTypeConverter(int dezimalstellen, bool tausenderTrennzeichen)
        {
            // Each setter rebuilds the format string, so after both calls it reflects both values.
            Dezimalstellen = dezimalstellen;
            Tausendertrennzeichen = tausenderTrennzeichen;
        }

        /// <summary>
        /// Lokalisierter Name dieser instanz.
        /// </summary>
        public string Name
        {
            get
            {
                return Resources.NumberTypeConverterName;
            }
        }


        /// <summary>
        /// Ausrichtung
        /// </summary>
        public FormatAlignment FormatAlignment
        {
            get
            {
                return FormatAlignment.Right;
            }
        }


        /// <summary>
        /// Gets or sets the dezimalstellen.
        /// </summary>
        /// <value>The dezimalstellen.</value>
        public int Dezimalstellen
        {
            get
            {
                return m_Dezimalstellen;
            }
            set
            {
                m_Dezimalstellen = value;
                BuildFormatString();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [tausendertrennzeichen].
        /// </summary>
        /// <value><c>true</c> if [tausendertrennzeichen]; otherwise, <c>false</c>.</value>
        public bool Tausendertrennzeichen
        {
            get
            {
                return m_Tausendertrennzeichen;
            }
            set
            {
                m_Tausendertrennzeichen = value;
                BuildFormatString();
            }
        }

        /// <summary>
        /// Gets or sets the additional text.
        /// </summary>
        /// <value>The additional text.</value>
        public string AdditionalText
        {
            // The stored text has a backslash before every character. Reading drops each unescaped
            // backslash, so storing "kg" gives "\k\g" and reading returns "kg".
            get
            {
                string result = "";
                bool bIsEscape = false;
                if (m_AdditionalText != null)
                {
                    foreach (char c in m_AdditionalText)
                    {
                        if (c == '\\' && !bIsEscape)
                            bIsEscape = true;
                        else
                        {
                            result += c.ToString();
                            bIsEscape = false;
                        }
                    }
                }
                return result;
            }
            set
            {
                string result = "";
                // Escaping every character keeps letters such as 0, # or % from being read as
                // format placeholders. Null and empty both store an empty string.
                if (value != null)
                {
                    foreach (char c in value)
                        result += "\\" + c.ToString();
                }
                m_AdditionalText = result;
                BuildFormatString();
            }
        }


        /// <summary>
        /// Gets the format string.
        /// </summary>
        /// <value>The format string.</value>
        public string FormatString
        {
            get
            {
                return m_FormatString;
            }
        }


        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Reset()
        {
            m_Dezimalstellen = 2;
            m_Tausendertrennzeichen = true;
            m_AdditionalText = null;
            BuildFormatString();
        }


        /// <summary>
        /// Builds the format string.
        /// </summary>
        protected void BuildFormatString()
        {
            // For example, separator on and three decimals with text "kg" gives "#,0.000\k\g".
            // With zero decimals the result ends in "0." with no digits after the point.
            string format = "";
            if (m_Tausendertrennzeichen)
                format += "#,";
            format += "0.";
            for (int i = 1; i <= m_Dezimalstellen; i++)
                format += "0";
            format += m_AdditionalText;
            m_FormatString = format;
        }


        #region TypeConverter Overrides

        /// <summary>
        /// Returns whether this converter can convert the object to the specified type, using the specified context.
        /// </summary>
        /// <param name="destinationType">The desired <see cref="T:System.Type"/> to convert to.</param>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }

        /// <summary>
        /// Returns whether this converter can convert an object of the given type to the type of this converter, using the
        /// specified context.
        /// </summary>
        /// <param name="sourceType">A <see cref="T:System.Type"/> that represents the type you want to convert from.</param>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(double) || sourceType == typeof(string);
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="culture">A <see cref="T:System.Globalization.CultureInfo"/>. If null is passed, the current culture is assumed.</param>
        /// <param name="value">The <see cref="T:System.Object"/> to convert.</param>
        /// <param name="destinationType">The <see cref="T:System.Type"/> to convert the <paramref name="value"/> parameter to.</param>
        /// <returns>An <see cref="T:System.Object"/> that represents the converted value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Formats with the current FormatString in the given culture, whatever destination
            // type is asked for.
            return string.Format(culture, "{0:" + FormatString + "}", value);
        }

        /// <summary>
        /// Converts the given object to the type of this converter, using the specified context and culture information.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="culture">The <see cref="T:System.Globalization.CultureInfo"/> to use as the current culture.</param>
        /// <param name="value">The <see cref="T:System.Object"/> to convert.</param>
        /// <returns>An <see cref="T:System.Object"/> that represents the converted value.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Parses with the given culture; input that cannot be converted throws.
            return Convert.ToDouble(value, culture);
        }

        #endregion


        /// <summary>
        /// This method is reserved and should not be used. When implementing the IXmlSerializable interface, you should return null (Nothing in Visual Basic) from this method, and instead,
        /// if specifying a custom schema is required, apply the <see cref="T:System.Xml.Serialization.XmlSchemaProviderAttribute"/> to the class.
        /// </summary>
        /// <returns>An <see cref="T:System.Xml.Schema.XmlSchema"/> that describes the XML representation of the object that is produced by the <see cref="M:System.Xml.Serialization.IXmlSerializable.WriteXml(System.Xml.XmlWriter)"/> method and consumed by the <see cref="M:System.Xml.Serialization.IXmlSerializable.ReadXml(System.Xml.XmlReader)"/> method.</returns>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Generates an object from its XML representation.
        /// </summary>
        /// <param name="reader">The <see cref="T:System.Xml.XmlReader"/> stream from which the object is deserialized.</param>
        public void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            // Missing attributes keep the current values. AdditionalText is read in its escaped
            // form, matching WriteXml, and the format string is rebuilt afterwards.
            m_Tausendertrennzeichen = helper.GetAttribute("Tausendertrennzeichen", m_Tausendertrennzeichen);
            m_Dezimalstellen = helper.GetAttribute("Dezimalstellen", m_Dezimalstellen);
            m_AdditionalText = helper.GetAttribute("AdditionalText", m_AdditionalText);
            BuildFormatString();
            // Consumes the element's content so the reader moves past it.
            helper.ReadElements(null);
        }

        /// <summary>
        /// Converts an object into its XML representation.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter"/> stream to which the object is serialized.</param>
        public void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            helper.WriteAttributeString("Tausendertrennzeichen", Tausendertrennzeichen);
            helper.WriteAttributeString("Dezimalstellen", Dezimalstellen);
            // The escaped text is written, so ReadXml must not escape it a second time.
            helper.WriteAttributeString("AdditionalText", m_AdditionalText);
        }
    }
}
