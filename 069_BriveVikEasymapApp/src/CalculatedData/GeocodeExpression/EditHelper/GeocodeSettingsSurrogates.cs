/*
 * Presents an AdressGeocodeSettings object as an editable property grid view. Column properties
 * expose PropertyDescriptors but store only their tag strings in the settings, and resolve them
 * through AvailableColumns again on every read. Provider choices and display text come from a
 * QuotaResponse loaded by InitializeAsync, and the country list from UpdateCountryList for the
 * current provider; both methods catch, trace and report their errors. Quality thresholds live in
 * a child QualitySettingsSurrogate whose changes are re-raised as a QualitySettings change. Every
 * setter writes through to the settings at once and raises PropertyChanged, and GetSettingsError
 * validates the resulting combination.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using BriveVik.Common.Graphics.TypeEditors;
using BriveVik.Common.Help;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing.Design;
using BriveVik.Easymap.App.Geocoder;
using BriveVik.GeocoderService.Models.Common;
using BriveVik.Maps.Services.Geocoding.AdressGeocoding;
using BriveVik.Common.Logging;

namespace BriveVik.Easymap.App.CalculatedData.GeocodeExpression.EditHelper
{
    [LTHelp("GeocodeSpalte")]
    [DefaultResourceClass(typeof(GeocodeExpression_Resources))]
    internal class GeocodeSettingsSurrogates : INotifyPropertyChanged
    {
        static GeocodeSettingsSurrogates()
        {
            //suppress ms' special cases for common/ooo atributes: C1 uses their attributes like ms' one, e.g. AttributeProvider, DisplayNameAttribute
            LtPropertySpecTypeDescriptionProvider.Register(typeof(GeocodeSettingsSurrogates));
        }
        /// <summary>
        /// Null until InitializeAsync gets a non-null quota or a caller sets Quota;
        /// ProviderConverter then offers no choices and shows empty text.
        /// </summary>
        private GeocoderService.Models.Common.QuotaResponse _Quota;
        /// <summary>
        /// Null until UpdateCountryList succeeds.
        /// </summary>
        private string[] _CountryList;

        public GeocodeSettingsSurrogates(AdressGeocodeSettings geocodeSettings, IEnumerable<PropertyDescriptor> availableColumns)
        {
            if (geocodeSettings == null)
            {
                throw new ArgumentNullException(nameof(geocodeSettings));
            }

            // The child surrogate reads GeocodeSettings through this parent on every access, so
            // creating it before GeocodeSettings is assigned is harmless as long as nothing reads
            // it during construction.
            _QualitySettings = new QualitySettingsSurrogate(this);
            _QualitySettings.PropertyChanged += _QualitySettings_PropertyChanged;

            GeocodeSettings = geocodeSettings;
            AvailableColumns = availableColumns;
        }

        public AdressGeocodeSettings GeocodeSettings { get; private set; }
        public IEnumerable<PropertyDescriptor> AvailableColumns { get; private set; }
        /// <summary>
        /// With no column list, every column property reads as null; otherwise the stored string is
        /// matched against the list by FromTagOrName.
        /// </summary>
        PropertyDescriptor FromName(string name)
        {
            if (this.AvailableColumns == null)
                return null;   
            return this.AvailableColumns.FromTagOrName(name);
        }
        /// <summary>
        /// Only the descriptor's tag is stored, so the settings hold plain strings rather than
        /// descriptors.
        /// </summary>
        static string ToName(PropertyDescriptor pd)
        {
            return pd.ToTag();
        }

        /// <summary>
        /// A failed request is reported and not rethrown, and a null result is ignored; in both
        /// cases the previous Quota stays.
        /// </summary>
        public async Task InitializeAsync()
        {
            try
            {
                var quota = await GeocodeManager.GetQuotaAsync();
                if (quota != null)
                {
                    this.Quota = quota;
                }
            }
            catch (Exception ex)
            {
                ex.TraceAndReportError();
            }
        }

        /// <summary>
        /// Queries the countries for whatever Provider holds at call time. On success, the list is
        /// replaced and a DefaultCountry change is raised so bound views read it again; on failure,
        /// the previous list stays.
        /// </summary>
        public async Task UpdateCountryList()
        {
            try
            {
                _CountryList = (await GeocodeManager.GetSupportedCountriesAsync(this.Provider)).ToArray();
                this.RaisePropertyChanged(nameof(DefaultCountry));
            }
            catch (Exception ex)
            {
                ex.TraceAndReportError();
            }
        }

        public QuotaResponse Quota
        {
            get => _Quota;
            set
            {
                _Quota = value;
                RaisePropertyChanged(nameof(Quota));
                // The provider's display text and choices are built from the quota products.
                RaisePropertyChanged(nameof(Provider));
            }
        }

        public string[] CountryList => _CountryList;

        [CategoryRes(nameof(GeocodeExpression_Resources.Adressbestandteile))]
        [LTPropertyRes(nameof(GeocodeExpression_Resources.Strasse))]
        [TypeConverter(typeof(EditableGeocodeSettingsPropertyDescriptorAllowNullConverter))]
        [Editor(typeof(PropertyDescriptorDataTypeEditor), typeof(LTTypeEditor))]
        public PropertyDescriptor StreetCol
        {
            get => this.FromName(GeocodeSettings.StreetCol);
            set
            {
                // Stores the tag of the chosen descriptor; every column property below follows the
                // same write-through pattern.
                GeocodeSettings.StreetCol = ToName(value);
                RaisePropertyChanged(nameof(StreetCol));
            }
        }

        [CategoryRes(nameof(GeocodeExpression_Resources.Adressbestandteile))]
        [LTPropertyRes(nameof(GeocodeExpression_Resources.Hausnummer))]
        [TypeConverter(typeof(EditableGeocodeSettingsPropertyDescriptorHausnummerConverter))]
        [Editor(typeof(PropertyDescriptorDataTypeEditor), typeof(LTTypeEditor))]
        public PropertyDescriptor HNrCol
        {
            get => FromName(GeocodeSettings.HNrCol);
            set
            {
                GeocodeSettings.HNrCol = ToName(value);
                RaisePropertyChanged(nameof(HNrCol));
            }
        }

        [CategoryRes(nameof(GeocodeExpression_Resources.Adressbestandteile))]
        [LTPropertyRes(nameof(GeocodeExpression_Resources.Postleitzahl))]
        [TypeConverter(typeof(EditableGeocodeSettingsPropertyDescriptorAllowNullConverter))]
        [Editor(typeof(PropertyDescriptorDataTypeEditor), typeof(LTTypeEditor))]
        public PropertyDescriptor PlzCol
        {
            get => FromName(GeocodeSettings.PlzCol);
            set
            {
                GeocodeSettings.PlzCol = ToName(value);
                RaisePropertyChanged(nameof(PlzCol));
            }
        }

        [CategoryRes(nameof(GeocodeExpression_Resources.Adressbestandteile))]
        [LTPropertyRes(nameof(GeocodeExpression_Resources.Ortschaft))]
        [TypeConverter(typeof(EditableGeocodeSettingsPropertyDescriptorAllowNullConverter))]
        [Editor(typeof(PropertyDescriptorDataTypeEditor), typeof(LTTypeEditor))]
        public PropertyDescriptor OrtCol
        {
            get => FromName(GeocodeSettings.OrtCol);
            set
            {
                GeocodeSettings.OrtCol = ToName(value);
                RaisePropertyChanged(nameof(OrtCol));
            }
        }

        public PropertyDescriptor DistrictCol
        {
            get => this.FromName(GeocodeSettings.DistrictCol);
            set
            {
                GeocodeSettings.DistrictCol = ToName(value);
                RaisePropertyChanged(nameof(DistrictCol));
            }
        }

        [CategoryRes(nameof(GeocodeExpression_Resources.Adressbestandteile))]
        [LTPropertyRes(nameof(GeocodeExpression_Resources.LandInSpalte))]
        [TypeConverter(typeof(EditableGeocodeSettingsPropertyDescriptorAllowNullConverter))]
        [Editor(typeof(PropertyDescriptorDataTypeEditor), typeof(LTTypeEditor))]
        public PropertyDescriptor CountryCol
        {
            get => FromName(GeocodeSettings.CountryCol);
            set
            {
                GeocodeSettings.CountryCol = ToName(value);
                RaisePropertyChanged(nameof(CountryCol));
            }
        }

        [CategoryRes(nameof(GeocodeExpression_Resources.Adressbestandteile))]
        [LTPropertyRes(nameof(GeocodeExpression_Resources.EinheitlichesLand))]
        [TypeConverter(typeof(CountryConverter))]
        public string DefaultCountry
        {
            get => GeocodeSettings.DefaultCountry;
            set
            {
                GeocodeSettings.DefaultCountry = value;
                RaisePropertyChanged(nameof(DefaultCountry));
            }
        }

        [CategoryRes(nameof(GeocodeExpression_Resources.Cat_Anbieter))]
        [LTPropertyRes(nameof(GeocodeExpression_Resources.Cat_Anbieter))]
        [TypeConverter(typeof(ProviderConverter))]
        public string Provider
        {
            get => GeocodeSettings.Provider;
            set
            {
                GeocodeSettings.Provider = value;
                RaisePropertyChanged(nameof(Provider));
                RaisePropertyChanged(nameof(Quota));
            }
        }

        private QualitySettingsSurrogate _QualitySettings;

        [CategoryRes(nameof(GeocodeExpression_Resources.Quality))]

        [LTPropertyRes(nameof(GeocodeExpression_Resources.MinimumResultQuality))]
        [TypeConverter(typeof(QualitySettingsConverter))]
        public QualitySettingsSurrogate QualitySettings => _QualitySettings;

        /// <summary>
        /// Any threshold change is re-raised as a QualitySettings change, so the collapsed summary
        /// text produced by QualitySettingsConverter refreshes.
        /// </summary>
        private void _QualitySettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(QualitySettings));
        }

        /// <summary>
        /// Returns the first rule that fails, as a formatted message, or null when all pass. The
        /// checks run in this order: an Ort or Plz column is set, DefaultCountry is not empty, and
        /// no HNr column is set without a Street column. Example: with neither Ort nor Plz and no
        /// country, only the first message is returned.
        /// </summary>
        public string GetSettingsError()
        {
            if (OrtCol == null && PlzCol == null)
            {
                return string.Format(
                    GeocodeExpression_Resources.ErrFmtAoderBAngeben,
                    GeocodeExpression_Resources.Ortschaft, GeocodeExpression_Resources.Postleitzahl);
            }
            else if (string.IsNullOrEmpty(DefaultCountry))
            {
                return string.Format(
                    GeocodeExpression_Resources.ErrFmtAAngeben,
                    GeocodeExpression_Resources.Land);
            }
            else if (StreetCol == null && HNrCol != null)
            {
                return string.Format(
                    GeocodeExpression_Resources.ErrFmtWennADannBAngeben,
                    GeocodeExpression_Resources.Hausnummer, GeocodeExpression_Resources.Strasse);
            }
            return null;
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            var args = new PropertyChangedEventArgs(propertyName);
            if (PropertyChanged != null)
            {
                PropertyChanged(this, args);
            }
        }

        #endregion
    }
}
