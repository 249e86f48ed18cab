/*
 * Formats key values as fixed-width text padded with zeros. ConvertFrom turns null and DBNull into
 * DBNull and passes everything else to Format. InternalFormat rounds any value whose text parses
 * as a decimal, then formats it with FormatString, which holds one '0' per digit of Stellen. For
 * example, a double 41.6 with Stellen 5 and an invariant provider becomes "00042". The digit count
 * is saved both as a plain state string and as the Stellen XML attribute.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;

namespace BriveVik.Data.FormatSettings
{
	/// <summary>
	/// Format of key numbers (postal codes, district numbers): held as text and left-padded with
	/// zeros up to Stellen digits, so "42" with Stellen 5 becomes "00042". Numbers are rounded to
	/// whole numbers first. Values are always converted when read (MustConvertFrom).
	/// </summary>
	public class KeyFormatSetting : BaseFormatSetting, IFormatSettingConvertFrom
	{
		protected int m_Stellen;

		public KeyFormatSetting()
		{
		}

		public KeyFormatSetting(int stellen)
		{
			m_Stellen = stellen;
		}

		/// <summary>Number of digits; 0 leaves the value as it is.</summary>
		public int Stellen
		{
			get { return m_Stellen; }
			set { m_Stellen = value; }
		}

		#region IFormatSettingConvertFrom Member

		public bool MustConvertFrom
		{
			get { return true; }
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return true;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value == DBNull.Value || value == null)
				return DBNull.Value;
			return Format(value, culture);
		}

		#endregion

		public override string Name
		{
			get { return "Schlüssel"; }
		}

		public override Type[] SupportedTypes
		{
			get { return new Type[] { typeof(double), typeof(string) }; }
		}

		public override bool IsTypeSupported(Type t)
		{
			foreach (Type type in SupportedTypes)
			{
				if (t.IsSubclassOf(type) || type == t)
					return true;
			}
			return false;
		}

		public override void Clear()
		{
			m_Stellen = 0;
		}

		public override Type DefaultType
		{
			get { return typeof(string); }
		}

		public override FormatAlignment FormatAlignment
		{
			get { return FormatAlignment.Left; }
		}

		/// <summary>One "0" per digit.</summary>
		public override string FormatString
		{
			// Math.Max keeps a negative Stellen from throwing and yields an empty format instead.
			get { return new string('0', Math.Max(0, m_Stellen)); }
		}

		protected override string InternalFormat(object o, IFormatProvider formatProvider)
		{
			if (o == null || o == DBNull.Value)
				return null;

			decimal d;
			// Parsing goes through the value's text and the provider's separators; decimal.Round
			// rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
			if (decimal.TryParse(o.ToString(), NumberStyles.Any, formatProvider, out d))
				o = decimal.Round(d);

			// A parsed number is now a decimal and takes this path; with Stellen 0 the empty
			// format gives the plain text.
			if (o is IFormattable)
				return ((IFormattable)o).ToString(FormatString, formatProvider);

			// Only values that are not IFormattable get here, such as strings that did not parse:
			// "A12" with Stellen 5 becomes "00A12", and a longer text is left as it is.
			string val = o.ToString();
			if (string.IsNullOrEmpty(val))
				return null;
			if (val.Length < m_Stellen)
				val = val.PadLeft(m_Stellen, '0');
			return val;
		}

		public override void LoadState(string val)
		{
			if (string.IsNullOrEmpty(val))
				return;
			// An empty state keeps the current digit count.
			m_Stellen = Convert.ToInt32(val, CultureInfo.InvariantCulture);
		}

		public override string SaveState()
		{
			return m_Stellen.ToString(CultureInfo.InvariantCulture);
		}

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper xmlHelper = new LTXmlReaderHelper(reader);
			// A missing attribute keeps the current Stellen, because that value is passed as the
			// default.
			Stellen = xmlHelper.GetAttribute("Stellen", Stellen);
			xmlHelper.ReadElements(new XmlReaderDelegate(base.ReadXml));
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper xmlHelper = new LTXmlWriterHelper(writer);
			xmlHelper.WriteAttributeString("Stellen", m_Stellen);
			xmlHelper.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
