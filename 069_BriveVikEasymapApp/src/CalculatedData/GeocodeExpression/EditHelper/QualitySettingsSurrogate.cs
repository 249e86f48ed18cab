/*
 * Exposes the four minimum result quality thresholds of the parent's AdressGeocodeSettings as
 * percent properties for the property grid. The class holds no values of its own: every getter and
 * setter goes through ParentSurrogates.GeocodeSettings, so an edit lands in the shared settings at
 * once. Setters reject values outside 0 to 100 before writing, then raise PropertyChanged. The
 * parent forwards that event as a QualitySettings change, and QualitySettingsConverter reads the
 * four values for its summary text.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.GeocoderService.Models.Common;
using BriveVik.Maps.Services.Geocoding.AdressGeocoding;

namespace BriveVik.Easymap.App.CalculatedData.GeocodeExpression.EditHelper
{
    [DefaultResourceClass(typeof(GeocodeExpression_Resources))]
    internal class QualitySettingsSurrogate : INotifyPropertyChanged
    {
        static QualitySettingsSurrogate()
        {
            //suppress ms' special cases for common/ooo atributes: C1 uses their attributes like ms' one, e.g. AttributeProvider, DisplayNameAttribute
            LtPropertySpecTypeDescriptionProvider.Register(typeof(QualitySettingsSurrogate));
        }
        public QualitySettingsSurrogate(GeocodeSettingsSurrogates parentSurrogates)
        {
            this.ParentSurrogates = parentSurrogates;
        }

        public GeocodeSettingsSurrogates ParentSurrogates { get; private set; }
        /// <summary>
        /// Null when there is no parent; the quality properties dereference it without a check, so
        /// they need a parent.
        /// </summary>
        public AdressGeocodeSettings GeocodeSettings => ParentSurrogates?.GeocodeSettings;

        /// <summary>
        /// Bounds are inclusive: 0 and 100 pass, while -1 or 101 throw ArgumentOutOfRangeException
        /// without a parameter name.
        /// </summary>
        static void CheckArgumentRange(int value)
        {
            if (value < 0 || value > 100)
                throw new System.ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Displayed with a "%" unit through NumberWithUnitConverter; the settings store the plain
        /// integer.
        /// </summary>
        [LTPropertyRes(nameof(GeocodeExpression_Resources.Strasse))]
        [TypeConverter(typeof(NumberWithUnitConverter)), NumberWithInvariantUnit("%")]
        public int MinimumStreetQuality
        {
            get => GeocodeSettings.MinimumStreetQuality;
            set
            {
                // Validation comes first, so a rejected value leaves the stored threshold
                // unchanged and raises no event; the other three setters work the same way.
                CheckArgumentRange(value);
                GeocodeSettings.MinimumStreetQuality = value;
                RaisePropertyChanged(nameof(MinimumStreetQuality));
            }
        }

        [LTPropertyRes(nameof(GeocodeExpression_Resources.Hausnummer))]
        [TypeConverter(typeof(NumberWithUnitConverter)), NumberWithInvariantUnit("%")]
        public int MinimumHNrQuality
        {
            get => GeocodeSettings.MinimumHNrQuality;
            set
            {
                CheckArgumentRange(value);
                GeocodeSettings.MinimumHNrQuality = value;
                RaisePropertyChanged(nameof(MinimumHNrQuality));
            }
        }

        [LTPropertyRes(nameof(GeocodeExpression_Resources.Postleitzahl))]
        [TypeConverter(typeof(NumberWithUnitConverter)), NumberWithInvariantUnit("%")]
        public int MinimumPlzQuality
        {
            get => GeocodeSettings.MinimumPlzQuality;
            set
            {
                CheckArgumentRange(value);
                GeocodeSettings.MinimumPlzQuality = value;
                RaisePropertyChanged(nameof(MinimumPlzQuality));
            }
        }

        [LTPropertyRes(nameof(GeocodeExpression_Resources.Ortschaft))]
        [TypeConverter(typeof(NumberWithUnitConverter)), NumberWithInvariantUnit("%")]
        public int MinimumOrtQuality
        {
            get => GeocodeSettings.MinimumOrtQuality;
            set
            {
                CheckArgumentRange(value);
                GeocodeSettings.MinimumOrtQuality = value;
                RaisePropertyChanged(nameof(MinimumOrtQuality));
            }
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
