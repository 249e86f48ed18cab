/*
 * Renders an AdressGeocodeSettings as a readable, comma-separated summary, using the captions of
 * columns in the data source given at construction. The settings are first turned into their
 * name-based form so that columns can be looked up by name. Hints are then added in this order:
 * street, house number, zip code, city and country. A column the source lacks adds no hint.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Maps.Services.Geocoding.AdressGeocoding
{
  public class AdressGeocodeSettingsTypeConverter
    : TypeConverter
  {
    public AdressGeocodeSettingsTypeConverter(object dataSource)
    {
      DataSource = dataSource;
    }

    public object DataSource { get; set; }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return destinationType == typeof(string);
    }

    public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType != typeof(string)) return base.ConvertTo(context, culture, value, destinationType);

      var ds = DataSource.ToDataSource();
      // Without a data source that resolves, the result is the literal text Error instead of an
      // exception.
      if (ds == null) return "Error";

      AdressGeocodeSettings settings = (AdressGeocodeSettings)value;
      if (settings == null) return String.Empty;

      // The column fields may hold tags, and the name-based copy swaps them for column names so
      // the lookups below can find them.
      var I = settings.GetExternalRepresenation(ds);
      string separator = ", ";
      var sb = new StringBuilder();
      var c = ds.Columns[I.StreetCol];
      if (c != null)
      {
        // When a separate house number column is set, the street hint leaves the number out;
        // otherwise the street column is described as holding both.
        if (!String.IsNullOrEmpty(I.HNrCol))
        { sb.AppendWithSeparator(string.Format(AdressGeocoding_Resources.HintStreetCol, c.Caption), separator); }
        else
        { sb.AppendWithSeparator(string.Format(AdressGeocoding_Resources.HintStreetHnrCol, c.Caption), separator); }
      }
      if (!String.IsNullOrEmpty(I.HNrCol))
      {
        c = ds.Columns[I.HNrCol];
        if (c != null) { sb.AppendWithSeparator(string.Format(AdressGeocoding_Resources.HintHnrCol, c.Caption), separator); }
      }
      c = ds.Columns[I.PlzCol];
      if (c != null) { sb.AppendWithSeparator(string.Format(AdressGeocoding_Resources.HintPlzCol, c.Caption), separator); }
      c = ds.Columns[I.OrtCol];
      if (c != null) { sb.AppendWithSeparator(string.Format(AdressGeocoding_Resources.HintCityCol, c.Caption), separator); }
      // With no country column, the fixed DefaultCountry is shown instead of a column caption.
      if (String.IsNullOrEmpty(I.CountryCol))
      { sb.AppendWithSeparator(string.Format(AdressGeocoding_Resources.HintCountry, I.DefaultCountry), separator); }
      else
      {
        c = ds.Columns[I.CountryCol];
        if (c != null) { sb.AppendWithSeparator(string.Format(AdressGeocoding_Resources.HintCountryCol, c.Caption), separator); }
      }
      return sb.ToString();
    }
  }
}
