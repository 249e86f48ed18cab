/*
 * Key format that renders a value as an integer left-padded with zeros to Stellen digits. Numeric
 * text is parsed and rounded to a decimal, then formatted with a pattern of Stellen zeros. Text
 * that is not numeric is padded with zero characters instead. The digit count is persisted both as
 * a state string and as an XML attribute.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Data.FormatSettings;
using BriveVik.Common.Xml;
using BriveVik.Data;
using BriveVik.Common.TypeConverter;
using System.Globalization;

namespace BriveVik.Easymap.App.DataManager.FormatSettings
{
	public class EMKeyFormatSetting : BaseFormatSetting, IFormatSettingConvertFrom
	{
		/// <summary>
		/// The minimum number of digits. Zero means no padding is applied.
		/// </summary>
		protected int m_Stellen = 0;

		protected EMKeyFormatSetting() { }

		protected EMKeyFormatSetting(int stellen)
		{
			m_Stellen = stellen;
		}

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
			// Both null and DBNull become DBNull, so an empty cell stays empty after conversion.
			if (value == DBNull.Value || value == null)
			{
				return DBNull.Value;
			}
			else
			{
				return Format(value, culture);
			}
		}

		#endregion

		public override string Name
		{
			get { return DataManager_FormatSettings_Resources.Nummer; }
		}

		public override Type[] SupportedTypes
		{
			get {
				return new Type[]{typeof(double),typeof(string)}; 
			}
		}

		public override bool IsTypeSupported(Type t)
		{
			foreach (Type type in this.SupportedTypes)
			{
				// Only the types double and string ever match here, because string is sealed and
				// double is a struct, so neither can have subclasses.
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

		protected override string InternalFormat(object o, IFormatProvider formatProvider)
		{
			//Logik soll sein: 
			//  ist die Zahl zu klein, so wird mit Nullen aufgefüllt

			if (o == null || o == DBNull.Value) 
				return null;

			decimal d;
			// Decimal.Round uses banker's rounding, so "41.5" becomes 42 and "42.5" also becomes
			// 42. With Stellen 4, the value 42 is then formatted as "0042".
			if (decimal.TryParse(o.ToString(), NumberStyles.Any, formatProvider, out d))
				o = decimal.Round(d);

			// Numbers take this path. The pattern only pads and never truncates: 12345 with
			// Stellen 4 stays "12345", and Stellen 0 gives the empty pattern, which uses general
			// formatting.
			if (o is IFormattable)
				return (o as IFormattable).ToString(FormatString, formatProvider);

            string val = o.ToString();

            if (string.IsNullOrEmpty(val))
                return null;

			// Non-numeric strings end up here. With Stellen 4, "AB" becomes "00AB".
			if (val.Length < m_Stellen)
                val = val.PadLeft(m_Stellen, '0');

			return val;
		}

        public override FormatAlignment FormatAlignment
        {
            get { return FormatAlignment.Left; }
        }

        public override string FormatString
        {
            get
            {
                string s = "";
                // Builds one '0' per digit. A value of zero or less yields an empty string.
                for (int i = 1; i <= m_Stellen; i++)
                    s += "0";
                return s;
            }
        }

		#region IFormatSetting-Member

		public override void LoadState(string val)
		{
			if (string.IsNullOrEmpty(val)) return;

			// An empty string keeps the current count. Text that is not a number makes
			// Convert.ToInt32 throw.
			m_Stellen = Convert.ToInt32(val);
		}

		public override string SaveState()
		{
			return string.Format("{0}", m_Stellen);
		}

		#endregion
	
		#region IXmlSerializable-Member

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper xmlHelper = new LTXmlReaderHelper(reader);
			Stellen = xmlHelper.GetAttribute("Stellen", Stellen);

			xmlHelper.ReadElements(new XmlReaderDelegate(base.ReadXml));
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper xmlHelper = new LTXmlWriterHelper(writer);
			// The attribute is written before the base content, matching the order in which
			// ReadXml reads it.
			xmlHelper.WriteAttributeString("Stellen", m_Stellen);

			xmlHelper.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
		}

		#endregion

		#region Object-Member

		public override string ToString()
		{
			// Shows the localized caption rather than the digit count.
			return this.Name;
		}

		#endregion
	}
}
