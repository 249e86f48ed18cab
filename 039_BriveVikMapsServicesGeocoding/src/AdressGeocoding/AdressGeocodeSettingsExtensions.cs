/*
 * Reports whether a settings object refers to a given column name through any of its six column
 * fields; DefaultCountry is not checked because it holds a value, not a column.
 */
using System;
using BriveVik.Data.Common;

namespace BriveVik.Maps.Services.Geocoding.AdressGeocoding
{
  public static class AdressGeocodeSettingsExtensions
  {
    public static bool UsesColumn(this AdressGeocodeSettings settings, string columnName)
    {
      if (settings == null) return false;

      // A field may hold a tag or a plain name, so the ToTagName result is compared when it is not
      // null and the raw stored value otherwise.
      if (columnName == (settings.StreetCol.ToTagName() ?? settings.StreetCol)) return true;
      if (columnName == (settings.HNrCol.ToTagName() ?? settings.HNrCol)) return true;
      if (columnName == (settings.PlzCol.ToTagName() ?? settings.PlzCol)) return true;
      if (columnName == (settings.OrtCol.ToTagName() ?? settings.OrtCol)) return true;
      if (columnName == (settings.DistrictCol.ToTagName() ?? settings.DistrictCol)) return true;
      if (columnName == (settings.CountryCol.ToTagName() ?? settings.CountryCol)) return true;

      return false;
    }
  }
}
