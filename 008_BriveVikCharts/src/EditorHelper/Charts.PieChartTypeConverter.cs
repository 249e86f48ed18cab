using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using BriveVik.Data.Common;

namespace BriveVik.Charts.EditorHelper
{
	/// <summary>
	/// Offers the pie segments of the owning chart as choices, stored as segment indexes with "-1"
	/// meaning none.
	/// </summary>
	public class PieChartTypeConverter : StringConverter
	{
		protected List<string> sBezeichnungen = new List<string>();
		protected List<int> sNumbers = new List<int>();


		public PieChartTypeConverter()
		{
		}

		/// <summary>
		/// Werte aus der Tabelle aktualisieren
		/// </summary>
		public void FillValues(BaseOneDimChart chart)
		{
			// The "none" entry always comes first and maps to -1, ahead of any segment.
			this.sBezeichnungen.Add(Charts.KeinGeklammert);
			this.sNumbers.Add(-1);

			for (int i = 0; i < chart.ChartParts.Count; i++)
			{
				// Labels are numbered from 1 while the stored index stays zero-based, e.g. part 0
				// labelled "Slice" shows as "1 Slice".
				string text = string.Format("{0} {1}", i + 1, chart.ChartParts[i].Label);
				this.sBezeichnungen.Add(text);
				this.sNumbers.Add(i);
			}
		}


		/// <summary>
		/// Liefert das Diagramm, dem die Eigenschaft gehört.
		/// </summary>
		/// <param name="context"></param>
		protected BaseOneDimChart GetChartFromContext(ITypeDescriptorContext context)
		{
			if (context == null) return null;

			object o = context.GetPropertyOwner();

			return o as BaseOneDimChart;
		}

		/// <summary>
		/// CheckFill füllt die Zuordnungstabellen bei Bedarf/Notwendigkeit.
		/// </summary>
		/// <param name="context"></param>
		protected void CheckFill(ITypeDescriptorContext context)
		{
			// erstmal lokale Liste bereinigen
			sBezeichnungen.Clear();
			// Both lists are cleared and rebuilt on every call so they stay parallel and follow
			// the chart's current parts.
			sNumbers.Clear();

			BaseOneDimChart chart = GetChartFromContext(context);

			// Without a chart owner the lists stay empty, so only conversion fallbacks remain.
			if (chart == null) return;

			FillValues(chart);
		}



		/// <summary>
		/// GetStandardValues von TypeConverter
		/// </summary>
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			CheckFill(context);
			return new TypeConverter.StandardValuesCollection(sNumbers);
		}

		/// <summary>
		/// GetStandardValuesSupported von TypeConverter
		/// </summary>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			CheckFill(context);
			return true;
		}

		/// <summary>
		/// CanConvertFrom von TypeConverter
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			CheckFill(context);
			// string wird unterstuetzt
			if (sourceType == typeof(string)) return true;

			// sonst Foundation
			return base.CanConvertFrom(context, sourceType);
		}

		/// <summary>
		/// ConvertFrom von Typeconverter
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			CheckFill(context);
			if (value is string)
			{
				// Index "i" is an int, so this loop terminates for any number of entries.
				for (int i = 0; i < sBezeichnungen.Count; i++)
				{
					if (value.Equals(sBezeichnungen[i]))
					{
						return sNumbers[i];
					}
				}
				// Unmatched text yields 0, which is the first segment rather than the "none" value
				// -1.
				return 0;
			}
			else
				return base.ConvertFrom(context, culture, value);
		}

		/// <summary>
		/// ConvertTo von TypeConverter
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			int i = 0;
			CheckFill(context);

			try
			{
				// Values that cannot be converted leave "i" at 0 and so show the first segment's
				// label.
				i = Convert.ToInt32(value);
			}
			catch (Exception) { }

			if (destinationType == typeof(string))
			{
				for (int x = 0; x < sNumbers.Count; x++)
				{
					if (i == sNumbers[x])
					{
						return sBezeichnungen[x];
					}
				}
				// Returned when the index matches no entry in the current list.
				return "<Unknown>";
			}
			else return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
