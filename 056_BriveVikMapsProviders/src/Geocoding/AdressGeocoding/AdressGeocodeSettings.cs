using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.ComponentModel;

using BriveVik.Common;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.Comparison;

namespace BriveVik.Maps.Providers.Geocoding.AdressGeocoding
{
    /// <summary>
    /// Represents the core settings for geocoding adresses using the Geocoder webservice
    /// </summary>
    public class AdressGeocodeSettings : IXmlSerializable, ICloneable
    {
        /// <summary>
        /// Gets or sets the geocoding provider to use;
        /// </summary>
        public string Provider { get; set; } = "pags";

        public AdressGeocodeSettings()
        {
        }

        #region Properties
        /// <summary>
        /// Gets or sets the column containing the street.
        /// </summary>
        public string StreetCol
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the minimum street quality.
        /// </summary>
        public int MinimumStreetQuality
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the column containing the house number.
        /// </summary>
        public string HNrCol
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the minimum quality for the house number.
        /// </summary>
        public int MinimumHNrQuality
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the column containing the zip code.
        /// </summary>
        public string PlzCol
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the minimum qualitiy for the zip code.
        /// </summary>
        public int MinimumPlzQuality
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the column containing the city.
        /// </summary>
        public string OrtCol
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the minimum quality for the city.
        /// </summary>
        public int MinimumOrtQuality
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the district column.
        /// </summary>
        public string DistrictCol
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the default country.
        /// </summary>
        public string DefaultCountry
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the column containing the country.
        /// </summary>
        public string CountryCol
        {
            get;
            set;
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns a copy whose column settings are stored as tags where the data source can
        /// resolve the name or tag; an unresolved entry keeps its current value. With no data
        /// source it returns this same instance, not a copy.
        /// </summary>
        public AdressGeocodeSettings GetInternalRepresentation(IDataSource ds)
        {
            if (ds == null)
            {
                TraceHelper.Assert();
                return this;
            }

            // Cloning first keeps this instance unchanged, so the external form can still be
            // produced from it.
            var retVal = this.CloneTyped();
            retVal.StreetCol = ds.Columns.FromTagOrName(StreetCol).ToTag() ?? StreetCol;
            retVal.HNrCol = ds.Columns.FromTagOrName(HNrCol).ToTag() ?? HNrCol;
            retVal.PlzCol = ds.Columns.FromTagOrName(PlzCol).ToTag() ?? PlzCol;
            retVal.OrtCol = ds.Columns.FromTagOrName(OrtCol).ToTag() ?? OrtCol;
            retVal.CountryCol = ds.Columns.FromTagOrName(CountryCol).ToTag() ?? CountryCol;
            retVal.DistrictCol = ds.Columns.FromTagOrName(DistrictCol).ToTag() ?? DistrictCol;

            return retVal;
        }


        /// <summary>
        /// Reverse of GetInternalRepresentation: a tag that the data source knows is replaced by
        /// the column name, anything else is kept as is. With no data source it returns this same
        /// instance.
        /// </summary>
        public AdressGeocodeSettings GetExternalRepresenation(IDataSource ds)
        {
            if (ds == null)
            {
                TraceHelper.Assert();
                return this;
            }

            var retVal = this.CloneTyped();
            retVal.StreetCol = ds.Columns.FromTag(StreetCol)?.Name ?? StreetCol;
            retVal.HNrCol = ds.Columns.FromTag(HNrCol)?.Name ?? HNrCol;
            retVal.PlzCol = ds.Columns.FromTag(PlzCol)?.Name ?? PlzCol;
            retVal.OrtCol = ds.Columns.FromTag(OrtCol)?.Name ?? OrtCol;
            retVal.CountryCol = ds.Columns.FromTag(CountryCol)?.Name ?? CountryCol;
            retVal.DistrictCol = ds.Columns.FromTag(DistrictCol)?.Name ?? DistrictCol;

            return retVal;
        }


        #endregion Methods

        #region IXmlSerializable Implementation
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Each attribute falls back to the current value when absent, so values set before reading
        /// survive; Provider is the exception and becomes null when missing.
        /// </summary>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            LTXmlReaderHelper xmlHelper = new LTXmlReaderHelper(reader);
            this.StreetCol = xmlHelper.GetAttribute(nameof(this.StreetCol), this.StreetCol);
            this.MinimumStreetQuality = xmlHelper.GetAttribute(nameof(this.MinimumStreetQuality), this.MinimumStreetQuality);
            this.HNrCol = xmlHelper.GetAttribute(nameof(this.HNrCol), this.HNrCol);
            this.MinimumHNrQuality = xmlHelper.GetAttribute(nameof(this.MinimumHNrQuality), this.MinimumHNrQuality);
            this.PlzCol = xmlHelper.GetAttribute(nameof(this.PlzCol), this.PlzCol);
            this.MinimumPlzQuality = xmlHelper.GetAttribute(nameof(this.MinimumPlzQuality), this.MinimumPlzQuality);
            this.OrtCol = xmlHelper.GetAttribute(nameof(this.OrtCol), this.OrtCol);
            this.MinimumOrtQuality = xmlHelper.GetAttribute(nameof(this.MinimumOrtQuality), this.MinimumOrtQuality);
            this.DistrictCol = xmlHelper.GetAttribute(nameof(this.DistrictCol), this.DistrictCol);
            // Stored under "Country" rather than the property name; WriteXml uses the same key, so
            // both must change together.
            this.DefaultCountry = xmlHelper.GetAttribute("Country", this.DefaultCountry);
            this.CountryCol = xmlHelper.GetAttribute(nameof(this.CountryCol), this.CountryCol);
            // A document without a Provider attribute clears the "pags" default instead of keeping
            // it.
            this.Provider = xmlHelper.GetAttribute(nameof(this.Provider), (string)null);
            // Consumes any child elements so the reader ends after this element.
            xmlHelper.ReadElements();
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            LTXmlWriterHelper xmlHelper = new LTXmlWriterHelper(writer);
            xmlHelper.WriteAttributeString(nameof(this.StreetCol), this.StreetCol);
            xmlHelper.WriteAttributeString(nameof(this.MinimumStreetQuality), this.MinimumStreetQuality);
            xmlHelper.WriteAttributeString(nameof(this.HNrCol), this.HNrCol);
            xmlHelper.WriteAttributeString(nameof(this.MinimumHNrQuality), this.MinimumHNrQuality);
            xmlHelper.WriteAttributeString(nameof(this.PlzCol), this.PlzCol);
            xmlHelper.WriteAttributeString(nameof(this.MinimumPlzQuality), this.MinimumPlzQuality);
            xmlHelper.WriteAttributeString(nameof(this.OrtCol), this.OrtCol);
            xmlHelper.WriteAttributeString(nameof(this.MinimumOrtQuality), this.MinimumOrtQuality);
            xmlHelper.WriteAttributeString(nameof(this.DistrictCol), this.DistrictCol);
            xmlHelper.WriteAttributeString("Country", this.DefaultCountry);
            xmlHelper.WriteAttributeString(nameof(this.CountryCol), this.CountryCol);
            // Attribute names here must match those in ReadXml or values are lost on a round trip,
            // including in Clone.
            xmlHelper.WriteAttributeString(nameof(this.Provider), this.Provider);
        }
        #endregion // IXmlSerializable Implementation

        #region IClonable Implementation
        public object Clone()
        {
            // Deep copy through WriteXml and ReadXml, so only properties written there are copied.
            AdressGeocodeSettings clone = this.CloneBySerialization<AdressGeocodeSettings>();

            return clone;
        }

        #endregion //IClonable Implementation

        #region Object Overrides
        /// <summary>
        /// Equality and hash code both go through the shared comparer, so they stay consistent for
        /// use as dictionary keys.
        /// </summary>
        public override bool Equals(object obj)
        {
            AdressGeocodeSettings p = obj as AdressGeocodeSettings;
            return (p != null) && AdressGeocodeSettingsEqualityComparer.Instance.Equals(this, p);
        }

        public override int GetHashCode()
        {
            return AdressGeocodeSettingsEqualityComparer.Instance.GetHashCode(this);
        }
        #endregion //Object Overrides
    }

    public static class AdressGeocodeSettingsExtensions
    {
        /// <summary>
        /// Compares the column name against every column setting, turning stored tags into names
        /// first. Null settings never use a column.
        /// </summary>
        public static bool UsesColumn(this AdressGeocodeSettings settings, string columnName)
        {
            if (settings == null)
            {
                return false;
            }

            return columnName == (settings.StreetCol.ToTagName() ?? settings.StreetCol)
                || columnName == (settings.HNrCol.ToTagName() ?? settings.HNrCol)
                || columnName == (settings.PlzCol.ToTagName() ?? settings.PlzCol)
                || columnName == (settings.OrtCol.ToTagName() ?? settings.OrtCol)
                || columnName == (settings.DistrictCol.ToTagName() ?? settings.DistrictCol)
                || columnName == (settings.CountryCol.ToTagName() ?? settings.CountryCol);
        }
    }


    /// <summary>
    /// Display texts for the values come from StreetHNrModesConverter.
    /// </summary>
    [TypeConverter(typeof(StreetHNrModesConverter))]
    public enum StreetHNrModes
    {
        /// <summary>
        /// Adress is in one column
        /// </summary>
        Combined,

        /// <summary>
        /// Street is in one column and house number is in another
        /// </summary>
        Separated
    }
}
