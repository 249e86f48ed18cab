/*
 * Converts a single IConvertible value to and from element text plus a type attribute. WriteXml
 * records the runtime type under DataType through XmlConvertDataType and then picks a formatter.
 * Custom object types use a lossless string TypeConverter, float, double, decimal and DateTime use
 * XmlConvert, and everything else uses ToString. ReadXml resolves the type, reads the text and
 * mirrors those branches. A null value is written as type Object with the text "__null" and reads
 * back as null.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Logging;


namespace BriveVik.Common.Xml.Special
{
	public class ConvertibleSerializer : IXmlSerializable
	{
		public IConvertible Convertible { get; set; }

		public XmlSchema GetSchema()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Returns true only for types whose TypeCode is Object and whose converter converts both
		/// from and to string; other custom types raise an assertion and go through the generic
		/// branches.
		/// </summary>
		static bool UseTypeConverter(Type t)
		{
			TypeCode tc = Type.GetTypeCode(t);
			if (tc != TypeCode.Object)
			{
				return false;
			}

			if (t.IsEnum)
			{
				return false;
			}

			if (t == typeof(DBNull))
			{
				return false;
			}

			System.ComponentModel.TypeConverter conv = TypeDescriptor.GetConverter(t);

			bool converterIsLossles =
				conv != null &&
				conv.CanConvertFrom(typeof(string)) &&
				conv.CanConvertTo(typeof(string));

			TraceHelper.Assert(converterIsLossles,
				"ConvertibleSerializer unterstützt keine selbstdefinierten Typen," +
				" die keinen TypeConverter besitzen, der verlustfrei von und nach Strings konvertieren kann.");

			return converterIsLossles;
		}

		public void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper h = new LTXmlReaderHelper(reader);

			Convertible = null;
			string dataType = h.GetAttribute("type");
			Type t = null;

			if (!String.IsNullOrEmpty(dataType))
			{
				// The type attribute holds a name for Type.GetType, which here returns null
				// instead of throwing when the type cannot be resolved.
				t = Type.GetType(dataType, false, false);
			}
			else
			{
				// old
				t = h.GetAttribute("DataType", t);
			}

			// The text is consumed before any early return so the reader always ends up past this
			// element.
			string s = h.Reader.ReadElementContentAsString();

			// Object is the type written for a null value, so both an unknown type and the
			// "__null" marker leave Convertible null.
			if (t == null || t == typeof(object))
			{
				return;
			}

			if (s == null)
			{
				return;
			}

			// Any parse failure is swallowed and leaves Convertible null.
			try
			{
				if (UseTypeConverter(t))
				{
					var typeConverter = TypeDescriptor.GetConverter(t);
					Convertible = typeConverter.ConvertFromInvariantString(s) as IConvertible;
				}
				else if (t == typeof (float))
				{
					Convertible = XmlConvert.ToSingle(s);
				}
				else if (t == typeof (double))
				{
					Convertible = XmlConvert.ToDouble(s);
				}
				else if (t == typeof (decimal))
				{
					Convertible = XmlConvert.ToDecimal(s);
				}
				else if (t == typeof (DateTime))
				{
					// Read in UTC mode to match how WriteXml stores DateTime values.
					Convertible = XmlConvert.ToDateTime(s, XmlDateTimeSerializationMode.Utc);
				}
				else if (t.IsEnum)
				{
					// Enum values are written with ToString, so the text is a member name, or
					// comma-separated names for flag combinations.
					Convertible = (IConvertible)Enum.Parse(t, s);
				}
				else if (t == typeof(DBNull))
				{
					// WriteXml stores DBNull through ToString, which yields an empty string, so
					// the text is expected to be empty.
					TraceHelper.Assert(s.IsNullOrDBNullOrEmptyString());
					Convertible = DBNull.Value;
				}
				else
				{
					Convertible = Convert.ChangeType(s, t) as IConvertible;
				}
			}
			catch { }
		}

		public void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper h = new LTXmlWriterHelper(writer);

			Type t = (Convertible == null) ? typeof(object) : Convertible.GetType();
			// For an int the registry gives the short name "Int32"; unregistered types fall back
			// to ShortTypeNames.
			h.WriteAttributeString("DataType", XmlConvertDataType.ToString(t));

			if (Convertible == null)
			{
				h.Writer.WriteString("__null");
			}
			else
			{
				if (UseTypeConverter(t))
				{
					var typeConverter = TypeDescriptor.GetConverter(t);
					h.Writer.WriteString(typeConverter.ConvertToInvariantString(Convertible));
				}
				else if (Convertible is float)
				{
					h.Writer.WriteString(XmlConvert.ToString((float)Convertible));
				}
				else if (Convertible is double)
				{
					h.Writer.WriteString(XmlConvert.ToString((double)Convertible));
				}
				else if (Convertible is decimal)
				{
					h.Writer.WriteString(XmlConvert.ToString((decimal)Convertible));
				}
				else if (Convertible is DateTime)
				{
					h.Writer.WriteString(XmlConvert.ToString((DateTime)Convertible, XmlDateTimeSerializationMode.Utc));
				}
				else
				{
					h.Writer.WriteString(Convertible.ToString());
				}
			}
		}
	}
}
