using System;
using System.ComponentModel;
using System.Globalization;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers.Properties;

namespace BriveVik.Maps.Providers.SpecialSupports
{
	/// <summary>
	/// TypeConverter zur Anzeige von <see cref="IScaleDependentStyle"/> Objekten im Eigenschaftsfenster der GeoGrafix.
	/// </summary>
	public class ScaleDependentStyleConverter : TypeConverter
	{
		/// <summary>
		/// Kann in den angegebenen Typ konvertieren?
		/// </summary>
		/// <param name="context">Kontext</param>
		/// <param name="destinationType">Zieltyp</param>
		/// <returns>true bzw. false</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string))
				return true;

			return false;
		}

		/// <summary>
		/// Kann von einem anderen Typ aus konvertieren?
		/// </summary>
		/// <param name="context">Kontext</param>
		/// <param name="sourceType">Quelltyp</param>
		/// <returns>true bzw. false</returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}

		/// <summary>
		/// Standardwerte in die ComboBox des PropertyGrid einfügen
		/// </summary>
		/// <param name="context">Kontext</param>
		/// <returns>Collection</returns>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return base.GetStandardValues(context);
		}

		/// <summary>
		/// Kann ein neuer Wert eingegeben oder nur ein neuer Wert ausgewählt werden?
		/// </summary>
		/// <param name="context">Kontext</param>
		/// <returns>true bzw. false</returns>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Konvertiert ein <see cref="IScaleDependentStyle"/> Objekt
		/// </summary>
		/// <param name="context">Kontext</param>
		/// <param name="culture">Culture</param>
		/// <param name="value">Konvertiertes Objekt</param>
		/// <param name="destinationType">Destination Type</param>
		/// <returns>Konvertiertes Objekt</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Values that are not an IScaleDependentStyle convert to null, whatever the
			// destination type.
			IScaleDependentStyle style = value as IScaleDependentStyle;
			if (style == null)
				return null;

			String result = "";

			// Immer sichtbar ?
			if (style.ScaleDenominatorMax == Int32.MaxValue && style.ScaleDenominatorMin <= 0)
				return SpecialSupports_Resources.AlwaysVisible;

			// ScaleDenominatorMax
			if( style.ScaleDenominatorMax == Int32.MaxValue )
				result += "... ";
			else
				result += String.Format("1:{0:N0} ... ", style.ScaleDenominatorMax);

			// ScaleDenominatorMin
			if( style.ScaleDenominatorMin > 0)
				result += String.Format("1:{0:N0}", style.ScaleDenominatorMin);

			return result;
		}
	}
}
