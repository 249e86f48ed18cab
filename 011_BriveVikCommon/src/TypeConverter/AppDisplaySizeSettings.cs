using System;
using BriveVik.Drawing;

namespace BriveVik.Common.TypeConverter {
    /// <summary>
    /// Provides information about what units an application should use.;
    /// </summary>
    public class AppDisplaySizeSettings {
        /// <summary>
        /// Private, so instances only come from the presets.
        /// </summary>
        private AppDisplaySizeSettings() {
            ;
        }

        /// <summary>
        /// Gets or sets what unit is preferred for laout size (e.g. page borders, dimensions).;
        /// </summary>
        public SizeFloatConverterMeasurementUnit LayoutUnit { get; set; }
        /// <summary>
        /// Gets or sets what unit is used geographically.;
        /// </summary>
        public SizeFloatConverterMeasurementUnit GeographicUnit { get; set; }
        /// <summary>
        /// Gets or sets what unit is used geographically for largen ranges (e.g. scale bars).;
        /// </summary>
        public SizeFloatConverterMeasurementUnit LargeRangeGeographicUnit { get; set; }
        /// <summary>
        /// Gets or sets what unit is used to show font sizes.;
        /// </summary>
        public SizeFloatConverterMeasurementUnit FontSizeUnit { get; set; }

        private static AppDisplaySizeSettings s_metric=null;
        private static AppDisplaySizeSettings s_angloAmerican = null;

        /// <summary>
        /// Gets the metric unit settings.;
        /// </summary>
        public static AppDisplaySizeSettings Metric {
            get {
                // Created lazily once, and the same instance is then returned. Its setters are
                // public, so changing it changes the shared preset.
                if (s_metric != null) return s_metric;

                s_metric = new AppDisplaySizeSettings();
                s_metric.LayoutUnit = TypeConverter.SizeFloatConverterMeasurementUnit.Cm;
                s_metric.GeographicUnit = SizeFloatConverterMeasurementUnit.M;
                s_metric.LargeRangeGeographicUnit = SizeFloatConverterMeasurementUnit.Km;
                s_metric.FontSizeUnit = SizeFloatConverterMeasurementUnit.Pt;
                return s_metric;
            }
        }

        /// <summary>
        /// Gets the anglo-american unit settings.;
        /// </summary>
        public static AppDisplaySizeSettings AngloAmerican {
            get {
                if (s_angloAmerican != null) return s_angloAmerican;

                s_angloAmerican = new AppDisplaySizeSettings();
                s_angloAmerican.LayoutUnit = SizeFloatConverterMeasurementUnit.Inch;
                s_angloAmerican.GeographicUnit = SizeFloatConverterMeasurementUnit.Yard;
                s_angloAmerican.LargeRangeGeographicUnit = SizeFloatConverterMeasurementUnit.UsMile;
                s_angloAmerican.FontSizeUnit = SizeFloatConverterMeasurementUnit.Pt;
                return s_angloAmerican;
            }
        }

        /// <summary>
        /// Reading Metric here creates the metric preset when the static fields are initialised;
        /// this field must come after s_metric in the source.
        /// </summary>
        private static AppDisplaySizeSettings _current = Metric;

        /// <summary>
        /// Gets or sets the current settings.
        /// </summary>
        /// <summary>
        /// The current settings; the service provider may be null (the settings are global).
        /// </summary>
        public static AppDisplaySizeSettings GetCurrent(IServiceProvider serviceProvider) {
            return Current;
        }

        public static AppDisplaySizeSettings Current {
            get {
                return _current;
            }
            set {
                // Assigning the current value again is a no-op, which is checked before the null
                // check.
                if (object.ReferenceEquals(value, Current))
                    return;

                if (value == null) throw new ArgumentNullException();
                _current = value;
            }
        }
    }
    
}
