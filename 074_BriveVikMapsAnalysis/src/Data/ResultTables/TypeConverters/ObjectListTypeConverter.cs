/*
 * Converts lists of values to and from a single display string. It applies an inner TypeConverter
 * to each element and joins the parts with the UI culture's list separator. Parsing always yields
 * an object array, matching the object[] type it reports as supported. Its format-setting, cloning
 * and settings-UI members delegate to the inner converter when that converter is also an
 * IFormatSetting, and its XML form stores only the inner converter under InnerConverter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Text;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;
using BriveVik.Data;
using BriveVik.Data.Common.Winforms;

namespace BriveVik.Maps.Analysis.Data.ResultTables.TypeConverters
{
	[ConvertAlways(ConvertAlwaysMode.BlockFromString)]
	[DebuggerDisplay("InnerTypeConverter={InnerTypeConverter}, Type{GetType()}")]
	public class ObjectListTypeConverter : TypeConverter, IXmlSerializable, IFormatSetting, ICloneable, IFormatSettingUI
	{
		#region fields

		/// <summary>
		/// Read lazily from the current thread's UI culture on first use and then kept, so later
		/// culture changes do not affect this instance.
		/// </summary>
		private string _listSeparator;

		#endregion fields

		#region Constructors

		public ObjectListTypeConverter()
			: base()
		{
		} // Init

		public ObjectListTypeConverter(TypeConverter innerTypeConverter)
		{
			InnerTypeConverter = innerTypeConverter;
		} // Init

		#endregion Constructors

		#region Public Properties

		public TypeConverter InnerTypeConverter
		{get; set;} // InnerTypeConverter

		public string ListSeparator
		{
			get
			{
				if (_listSeparator != null)
					return _listSeparator;
				_listSeparator = Thread.CurrentThread.CurrentUICulture.TextInfo.ListSeparator;
				return _listSeparator;
			} // get
		} // ListSeparator

		#endregion Public Properties

		#region Overrides

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string);
		} // CanConvertFrom

		public override object ConvertFrom(ITypeDescriptorContext context,
			CultureInfo culture, object value)
		{
			string sVal = value as string;
			if (sVal == null)
				throw new NotSupportedException();
			if (InnerTypeConverter == null)
				throw new InvalidOperationException();
			List<object> list = new List<object>();
			// Empty entries are dropped and each part is trimmed; with ';' as separator, "1; 2;;3"
			// yields three elements converted from "1", "2" and "3".
			foreach (string _s in sVal.Split(new string[] { ListSeparator }, StringSplitOptions.RemoveEmptyEntries))
			{
				// If the inner converter cannot read strings, every part is skipped and the result
				// is an empty array.
				if (!InnerTypeConverter.CanConvertFrom(typeof(string)))
					continue;
				var convertedElement = InnerTypeConverter.ConvertFrom(_s?.Trim());
				list.Add(convertedElement);
			}
			return list.ToArray();
		} // ConvertFrom

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string);
		} // CanConvertTo

		public override object ConvertTo(ITypeDescriptorContext context,
			CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType != typeof(string))
				throw new NotSupportedException();
			if (value == null)
				return string.Empty;
			if (!InnerTypeConverter.CanConvertTo(typeof(string)))
				throw new NotSupportedException();

			var arr = value as IEnumerable;
			// A value that is not enumerable is converted as one element by the inner converter.
			if (arr == null)
			{
				if (InnerTypeConverter?.CanConvertTo(typeof(string)) ?? false)
					return InnerTypeConverter.ConvertTo(context, culture, value, destinationType);
				return string.Empty;
			}
			var sb = new StringBuilder();
			foreach (var o in arr)
			{
				// Parts are joined by the separator plus a space, so 1, 2, 3 with ',' become "1,
				// 2, 3".
				if (sb.Length > 0)
					sb.Append(ListSeparator + " ");
				var sValElement = InnerTypeConverter.ConvertTo(context, culture, o, typeof(string));
				sb.Append(sValElement);
			}
			return sb.ToString();
		} // ConvertTo

		#endregion Overrides

		#region IXmlSerializable Members

		public XmlSchema GetSchema()
		{
			return null;
		} // GetSchema

		public virtual void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper xh = new LTXmlReaderHelper(reader);
			xh.ReadElements();
			InnerTypeConverter = (TypeConverter)xh.Read("InnerConverter");
		} // ReadXml

		public virtual void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper xh = new LTXmlWriterHelper(writer);
			xh.WriteBaseClass();
			// An inner converter that is not IXmlSerializable is not written, so only the base
			// element is stored.
			var xitc = InnerTypeConverter as IXmlSerializable;
			if (xitc != null)
				xh.Write("InnerConverter", xitc);
		} // WriteXml

		#endregion IXmlSerializable Members

		#region IFormatSetting Members

		public Type[] SupportedTypes
		{
			get { return new Type[] { typeof(object[]) }; }
		} // SupportedTypes

		public bool IsTypeSupported(Type t)
		{
			return t == typeof(object[]);
		} // IsTypeSupported

		public Type DefaultType
		{
			get { return typeof(object[]); }
		} // DefaultType

		/// <summary>
		/// Formatting ignores the format provider and uses the converter's ConvertToString.
		/// </summary>
		public string Format(object o, IFormatProvider formatProvider)
		{
			return ConvertToString(o);
		} // Format

		public IFormatSetting InnerFormatSetting
		{
			get { return InnerTypeConverter as IFormatSetting; }
		} // InnerFormatSetting

		public string SaveState()
		{
			// Without an inner format setting the state is an empty string, which LoadState treats
			// as a request to clear.
			return InnerFormatSetting?.SaveState() ?? string.Empty;
		} // SaveState

		public void LoadState(string val)
		{
			if (string.IsNullOrEmpty(val))
			{
				// An empty state keeps the inner converter and only resets its settings.
				InnerFormatSetting?.Clear();
				return;
			}
			InnerFormatSetting?.LoadState(val);
		} // LoadState

		public void Clear()
		{
			InnerFormatSetting?.Clear();
		} // Clear

		public string Name
		{
			get { return InnerFormatSetting?.Name; }
		} // Name

		public FormatAlignment FormatAlignment
		{
			get
			{
				// Alignment comes from the inner setting when it implements IFormatAlignment,
				// otherwise it is Unknown.
				return (InnerFormatSetting as IFormatAlignment)?.FormatAlignment ?? FormatAlignment.Unknown;
			}
		} // FormatAlignment

		public string FormatString
		{
			get { return InnerFormatSetting?.FormatString; }
		} // FormatString

		public object Clone()
		{
			// The clone wraps the result of the inner setting's ICloneable.Clone rather than the
			// same inner instance.
			var tc = (TypeConverter)((ICloneable)InnerFormatSetting)?.Clone();
			return new ObjectListTypeConverter(tc);
		} // Clone

		#endregion IFormatSetting Members

		#region IFormatSettingUI Members

		public BriveVik.Common.Controls.Wizard.WizardPage SettingsControl
		{
			get { return (InnerFormatSetting as IFormatSettingUI)?.SettingsControl; }
		} // SettingsControl

		#endregion IFormatSettingUI Members
	} // class ObjectListTypeConverter
} // namespace BriveVik.Maps.Analysis.Data.ResultTables.TypeConverters
