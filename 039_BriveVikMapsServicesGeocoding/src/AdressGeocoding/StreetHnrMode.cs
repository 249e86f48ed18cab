using BriveVik.Common.TypeConverter;
using System.ComponentModel;
using System.Linq;

using Res = BriveVik.Maps.Services.Geocoding.AdressGeocoding.AdressGeocoding_Resources;

namespace BriveVik.Maps.Services.Geocoding.AdressGeocoding
{
  /// <summary>
  /// Defines how street name and house number are stored in the data source
  /// </summary>
  [TypeConverter(typeof(StreetHNrModesConverter))]
  public enum StreetHNrModes
  {
    /// <summary>
    /// The house number is part of the street and needs to be separated from the name 
    /// </summary>
    Combined,
    /// <summary>
    /// Street name and house number are both in different columns
    /// </summary>
    Separated,
  }

  /// <summary>
  /// Shows each mode as localized text. Values and texts are paired by position, so both arrays
  /// must keep the same order.
  /// </summary>
  public class StreetHNrModesConverter : KlartextTypeConverter
  {
    public static StreetHNrModesConverter Instance { get; private set; } = new StreetHNrModesConverter();

    public StreetHNrModesConverter()
      : base(new object[] {
          StreetHNrModes.Combined
          , StreetHNrModes.Separated}
      , new string[] {
          AdressGeocoding_Resources.StreetHNrModesCombined
          , AdressGeocoding_Resources.StreetHNrModesSeparated})
    { }
  }
}
