using System;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using BriveVik.Common;
using BriveVik.Common.Comparison;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;

using Provs = BriveVik.Maps.Providers;
using Service = BriveVik.Services;

namespace BriveVik.Maps.Services.Geocoding.AdressGeocoding
{
  /// <summary>
  /// Settings that affect how the geocoder performs
  /// </summary>
  public class AdressGeocodeSettings : IXmlSerializable, ICloneable
  {
    /// <summary>
    /// Name of the column containing the street name and possibly the house number
    /// </summary>
    public string StreetCol { get; set; }
    /// <summary>
    /// Defines the quality with which the street name MUST be recognized to consider a proper geocode result
    /// </summary>
    public int MinimumStreetQuality { get; set; }
    /// <summary>
    /// Name of the column that contains the house number
    /// </summary>
    public string HNrCol { get; set; }
    /// <summary>
    /// Defines the quality with which the house number MUST be recognized to consider a proper geocode result
    /// </summary>
    public int MinimumHNrQuality { get; set; }
    /// <summary>
    /// Name of the column that contains the zip code
    /// </summary>
    public string PlzCol { get; set; }
    /// <summary>
    /// Defines the quality with which the zip code MUST be recognized to consider a proper geocode result
    /// </summary>
    public int MinimumPlzQuality { get; set; }
    /// <summary>
    /// Name of the column that contains the city name
    /// </summary>
    public string OrtCol { get; set; }
    /// <summary>
    /// Defines the quality with which the city name MUST be recognized to consider a proper geocode result
    /// </summary>
    public int MinimumOrtQuality { get; set; }
    /// <summary>
    /// Name of the column that contains the district name
    /// </summary>
    public string DistrictCol { get; set; }
    /// <summary>
    /// Country name 
    /// </summary>
    public string DefaultCountry { get; set; }
    /// <summary>
    /// Name of the column that contains the country name
    /// </summary>
    public string CountryCol { get; set; }

    /// <summary>
    /// The geocoder plugin that needs to be used for this geocode operation
    /// </summary>
    public string Provider { get; set; } = "pags";

    /// <summary>
    /// returns a clone of self where all column references are set up as tags so that they can be easily be accessed from the passed datasoure
    /// </summary>
    public AdressGeocodeSettings GetInternalRepresentation(IDataSource ds)
    {
      // Without a data source the column references cannot be mapped, so the same instance comes
      // back, not a copy; callers must not change it.
      if (ds == null) { TraceHelper.Assert(); return this; }

      // The mapping is done on a clone so this instance keeps the form it was given.
      var result = this.CloneTyped();

      // FromTagOrName accepts either a tag or a name; a reference that resolves to no column keeps
      // its original text.
      result.StreetCol   = ds.Columns.FromTagOrName(StreetCol)  .ToTag() ?? StreetCol;
      result.HNrCol      = ds.Columns.FromTagOrName(HNrCol)     .ToTag() ?? HNrCol;
      result.PlzCol      = ds.Columns.FromTagOrName(PlzCol)     .ToTag() ?? PlzCol;
      result.OrtCol      = ds.Columns.FromTagOrName(OrtCol)     .ToTag() ?? OrtCol;
      result.CountryCol  = ds.Columns.FromTagOrName(CountryCol) .ToTag() ?? CountryCol;
      result.DistrictCol = ds.Columns.FromTagOrName(DistrictCol).ToTag() ?? DistrictCol;

      return result;
    }

    /// <summary>
    /// returns a clone of self where all column references are set up as names so that they can be easily be serialized to xml
    /// </summary>
    public AdressGeocodeSettings GetExternalRepresenation(IDataSource ds)
    {
      // Without a data source the same instance comes back, not a copy.
      if (ds == null) { TraceHelper.Assert(); return this; }

      var result = this.CloneTyped();

      // Only tags resolve here; a value already holding a column name, or naming no column, stays
      // unchanged.
      result.StreetCol   = ds.Columns.FromTag(StreetCol)  ?.Name ?? StreetCol;
      result.HNrCol      = ds.Columns.FromTag(HNrCol)     ?.Name ?? HNrCol;
      result.PlzCol      = ds.Columns.FromTag(PlzCol)     ?.Name ?? PlzCol;
      result.OrtCol      = ds.Columns.FromTag(OrtCol)     ?.Name ?? OrtCol;
      result.CountryCol  = ds.Columns.FromTag(CountryCol) ?.Name ?? CountryCol;
      result.DistrictCol = ds.Columns.FromTag(DistrictCol)?.Name ?? DistrictCol;

      return result;
    }

    #region IXmlSerializable Members

    /// <inheritdoc />
    public XmlSchema GetSchema()
    {
      // No schema is supplied; reading and writing rely only on the attribute names below.
      return null;
    }

    /// <inheritdoc />
    public void ReadXml(XmlReader reader)
    {
      var xr = new LTXmlReaderHelper(reader);

      // The current value is the fallback, so an attribute missing from the XML keeps what the
      // instance already holds.
      StreetCol            = xr.GetAttribute("StreetCol"           , StreetCol);
      MinimumStreetQuality = xr.GetAttribute("MinimumStreetQuality", MinimumStreetQuality);
      HNrCol               = xr.GetAttribute("HNrCol"              , HNrCol);
      MinimumHNrQuality    = xr.GetAttribute("MinimumHNrQuality"   , MinimumHNrQuality);
      PlzCol               = xr.GetAttribute("PlzCol"              , PlzCol);
      MinimumPlzQuality    = xr.GetAttribute("MinimumPlzQuality"   , MinimumPlzQuality);
      OrtCol               = xr.GetAttribute("OrtCol"              , OrtCol);
      MinimumOrtQuality    = xr.GetAttribute("MinimumOrtQuality"   , MinimumOrtQuality);
      DistrictCol          = xr.GetAttribute("DistrictCol"         , DistrictCol);
      // The XML attribute is "Country" while the property is DefaultCountry; the reader and the
      // writer must use the same name.
      DefaultCountry       = xr.GetAttribute("Country"             , DefaultCountry);
      CountryCol           = xr.GetAttribute("CountryCol"          , CountryCol);
      Provider             = xr.GetAttribute("Provider"            , null as string);

      // Attributes must be read before this call, because reading the elements moves the reader
      // past the start tag.
      xr.ReadElements(null);
    }

    /// <inheritdoc />
    public void WriteXml(XmlWriter writer)
    {
      var xw = new LTXmlWriterHelper(writer);

      // Clone works by serialization, so a property left out here and in ReadXml is lost on every
      // copy.
      xw.WriteAttributeString("StreetCol"           , StreetCol);
      xw.WriteAttributeString("MinimumStreetQuality", MinimumStreetQuality);
      xw.WriteAttributeString("HNrCol"              , HNrCol);
      xw.WriteAttributeString("MinimumHNrQuality"   , MinimumHNrQuality);
      xw.WriteAttributeString("PlzCol"              , PlzCol);
      xw.WriteAttributeString("MinimumPlzQuality"   , MinimumPlzQuality);
      xw.WriteAttributeString("OrtCol"              , OrtCol);
      xw.WriteAttributeString("MinimumOrtQuality"   , MinimumOrtQuality);
      xw.WriteAttributeString("DistrictCol"         , DistrictCol);
      xw.WriteAttributeString("Country"             , DefaultCountry);
      xw.WriteAttributeString("CountryCol"          , CountryCol);
      xw.WriteAttributeString("Provider"            , Provider);
    }

    #endregion

    #region ICloneable Members

    /// <inheritdoc />
    public object Clone()
    {
      // Relies on WriteXml and ReadXml covering every property.
      var result = SerializationBasedClone.CloneBySerialization(this, null);
      return result;
    }

    #endregion

    /// <inheritdoc />
    public override bool Equals(object obj)
    {
      var other = obj as AdressGeocodeSettings;
      // Both Equals and GetHashCode go through the shared comparer, so equal objects always get
      // equal hash codes.
      bool result = other != null && AdressGeocodeSettingsEqualityComparer.Instance.Equals(this, other);
      return result;
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
      int result = AdressGeocodeSettingsEqualityComparer.Instance.GetHashCode(this);
      return result;
    }
  }
}
