/*
 * Describes how TimeSpan values are formatted, converted and persisted, using a single format
 * kind. Its format string is computed on first read and cached, and Invalidate clears that cache
 * whenever FormatType changes. Integers, doubles and unit-lettered strings convert to TimeSpan.
 * XML persistence writes FormatType as an attribute alongside the base class state.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using BriveVik.Common.Graphics;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.FormatSettings;

namespace BriveVik.Data.Common.FormatSettings
{
	public enum TimeSpanFormatType
	{
		Default
	}
}

namespace BriveVik.Data.FormatSettings
{
	public class TimeSpanFormatSetting : BaseFormatSetting
	{
		private TimeSpanFormatType _FormatType;

		public TimeSpanFormatSetting()
			: base()
		{
			FormatType = TimeSpanFormatType.Default;
		}

		public TimeSpanFormatType FormatType
		{
			get { return _FormatType; }
			set
			{
				// Clearing the cache here makes the next FormatString read rebuild it from the new
				// type.
				_FormatType = value;
				Invalidate();
			}
		}

		#region IFormatSetting Members

		public override Type DefaultType
		{
			get { return typeof(TimeSpan); }
		}

		public override FormatAlignment FormatAlignment
		{
			get { return FormatAlignment.Right; }
		}

		#endregion
		#region IBaseFormatSetting Members

		public override string Name
		{
			get { return Common.FormatSettings.FormatSettings_Resources.TimeSpanFormatName; }

		}

		public override Type[] SupportedTypes
		{
			get
			{
				return new Type[] {
					typeof(TimeSpan)
				};
			}
		}

		public override void Clear()
		{
			FormatType = TimeSpanFormatType.Default;
			Invalidate();
		}

		private string _FormatString = null;

		protected virtual void Invalidate()
		{
			_FormatString = null;
		}

		/// <summary>
		/// Accepts the exact supported type or a subclass of it.
		/// </summary>
		public override bool IsTypeSupported(Type t)
		{
			foreach (Type st in SupportedTypes)
				if (t.IsSubclassOf(st) || st == t)
					return true;

			return false;
		}

		public override string FormatString
		{
			get
			{
				// A null cache means the value was never computed or was invalidated.
				if (_FormatString != null)
					return _FormatString;

				switch (FormatType)
				{
					case TimeSpanFormatType.Default:
						// The standard invariant "c" format, e.g. 1 day 2 h 3 min 4 s formats as
						// "1.02:03:04".
						_FormatString = "c";
						break;

				}
				return _FormatString;
			}
		}

		#endregion


		public static readonly TimeSpanFormatSetting Current = new TimeSpanFormatSetting();

		#region For Immediate Window

		public override void LoadState(string val)
		{
			// A null or empty state string leaves the current settings unchanged.
			if (String.IsNullOrEmpty(val))
				return;

			LTXmlReaderHelper.DeserializeSerializableObject(this, val, null);
		}

		public override string SaveState()
		{
			return LTXmlWriterHelper.SerializeSerializableObject(this, null);
		}

		#endregion

		#region IRuleTypeConverter

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType != typeof(string) && sourceType != typeof(int) && sourceType != typeof(double))
				return false;

			return true;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Numbers are taken as seconds, e.g. 90 becomes 00:01:30.
			if (value is int || value is double)
				return TimeSpan.FromSeconds(Convert.ToDouble(value));

			else if (value is string)
			{
				TimeSpan ts;
				// Needs the literal unit letters, e.g. "01d 02h 03m 04s"; any other text yields
				// null instead of throwing.
				if (TimeSpan.TryParseExact((string)value, @"dd\d hh\h mm\m ss\s", culture, out ts))
					return ts;

				return null;
			}
			else
				return null;
		}

		#endregion

		#region IXmlSerializable

		public override void ReadXml(XmlReader reader)
		{
			var xml = reader.LTReader();

			FormatType = (TimeSpanFormatType)xml.GetAttribute("Format", FormatType);
			xml.ReadElements(base.ReadXml);
		}

		public override void WriteXml(XmlWriter writer)
		{
			var xml = writer.LTWriter();

			// The attribute is written before the base class content, since an XML writer takes
			// attributes only ahead of child content.
			xml.WriteAttributeString("Format", FormatType);
			xml.WriteBaseClass(base.WriteXml);
		}

		#endregion
	}

}
