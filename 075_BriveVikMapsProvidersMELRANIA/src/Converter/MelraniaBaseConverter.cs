using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Maps.Providers.MELRANIA.Converter
{
	/// <summary>
	/// Basis der Auswahllisten zu MELRANIA-Eigenschaften: die abgeleitete Klasse füllt zur Ebene des bearbeiteten
	/// Objekts die Bezeichnungen und die zugehörigen Nummern; angezeigt wird die Bezeichnung, gespeichert die Nummer.
	/// </summary>
	public abstract class MelraniaBaseConverter : TypeConverter
	{
		protected List<string> sBezeichnungen = new List<string>();
		protected List<ushort> sNumbers = new List<ushort>();

		/// <summary>
		/// Füllt <see cref="sBezeichnungen"/> und <see cref="sNumbers"/> für die Ebene.
		/// </summary>
		public abstract void FillValues(MelraniaLogicalLayer ll);

		/// <summary>
		/// Die logische Ebene des bearbeiteten Objekts (bei Mehrfachauswahl des ersten), null wenn keine.
		/// </summary>
		protected MelraniaLogicalLayer GetLogLayerFromContext(ITypeDescriptorContext context)
		{
			object inst = context?.Instance;
			if (inst is object[] arr)
				inst = arr.Length > 0 ? arr[0] : null;
			if (inst is MelraniaLogicalLayer ll)
				return ll;
			if (inst is MelraniaElement el)
				return el.GetLayerForProperty(context.PropertyDescriptor);
			if (inst is ILayerElement le)
				return le.Layer as MelraniaLogicalLayer;
			return null;
		}

		protected bool IsMultiselect(ITypeDescriptorContext context)
		{
			return context?.Instance is object[] arr && arr.Length > 1;
		}

		protected void Fill(ITypeDescriptorContext context)
		{
			sBezeichnungen.Clear();
			sNumbers.Clear();
			MelraniaLogicalLayer ll = GetLogLayerFromContext(context);
			if (ll != null && ll.Ebene != null)
				FillValues(ll);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			Fill(context);
			return new StandardValuesCollection(new List<ushort>(sNumbers));
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string s = value as string;
			if (s == null)
				return base.ConvertFrom(context, culture, value);
			Fill(context);
			int i = sBezeichnungen.IndexOf(s);
			if (i >= 0)
				return sNumbers[i];
			// A typed number is taken as it is ("12" or "12 Name").
			string first = s.Trim().Split(' ')[0];
			ushort n;
			if (ushort.TryParse(first, NumberStyles.Integer, culture ?? CultureInfo.CurrentCulture, out n))
				return n;
			throw new FormatException(s);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value != null)
			{
				ushort n;
				try
				{
					n = Convert.ToUInt16(value, CultureInfo.InvariantCulture);
				}
				catch (Exception)
				{
					return value.ToString();
				}
				Fill(context);
				int i = sNumbers.IndexOf(n);
				return i >= 0 ? sBezeichnungen[i] : n.ToString(culture ?? CultureInfo.CurrentCulture);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
