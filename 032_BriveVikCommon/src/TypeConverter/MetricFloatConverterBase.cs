/*
 * Converts MetricFloat values to and from text through a SizeFloatConverter built anew for each
 * call and set to one unit. Parsing starts in DefaultUnit and keeps whatever unit the inner
 * converter ends up displaying. Formatting uses the value's own unit. RepresentationOf0 is copied
 * into each inner converter, so a change applies to the next conversion.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using BriveVik.Common.Graphics.Metric;

namespace BriveVik.Common.TypeConverter
{
    /// <summary>
    /// Converts a MetricFloat to and from its text with unit ("1,50 cm"). A number typed without
    /// a unit is taken in the converter's unit; a typed unit is kept by the value.
    /// </summary>
    public class MetricFloatConverter : System.ComponentModel.TypeConverter
    {
        public MetricFloatConverter() : this(MetricFloat.DefaultUnit)
        {
        }

        public MetricFloatConverter(MetricUnit defaultUnit)
        {
            DefaultUnit = defaultUnit;
        }

        /// <summary>
        /// Unit for numbers typed without a unit.
        /// </summary>
        public MetricUnit DefaultUnit { get; private set; }

        public string RepresentationOf0 { get; set; }

        /// <summary>
        /// ToSizeFloatConverterMeasurementUnit throws ArgumentException for a MetricUnit with no
        /// converter counterpart, so an unsupported DefaultUnit fails here on first use.
        /// </summary>
        private SizeFloatConverter CreateConverter(MetricUnit unit)
        {
            var sfc = new SizeFloatConverter(unit.ToSizeFloatConverterMeasurementUnit());
            sfc.RepresentationOf0 = RepresentationOf0;
            return sfc;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var s = value as string;
            // Anything but a string goes to the base TypeConverter, which throws
            // NotSupportedException for types it cannot convert.
            if (s == null)
                return base.ConvertFrom(context, culture, value);
            var sfc = CreateConverter(DefaultUnit);
            // The cast expects the inner converter to return a float; afterwards its DisplayUnit
            // holds the unit the text named, or DefaultUnit when none was typed.
            float f = (float)sfc.ConvertFrom(context, culture, s);
            return new MetricFloat(f, sfc.DisplayUnit.ToMetricUnit());
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is MetricFloat)
            {
                var mf = (MetricFloat)value;
                MetricUnit unit = mf.GetCurrentUnit();
                // A value without a current unit is shown in DefaultUnit instead.
                if (unit == MetricUnit.Invalid)
                    unit = DefaultUnit;
                // ToScalar(unit) expresses the value in the chosen unit, so the number matches the
                // unit suffix the inner converter writes.
                return CreateConverter(unit).ConvertTo(context, culture, mf.ToScalar(unit), destinationType);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Line widths: numbers without a unit are points.
    /// </summary>
    public class MetricFloatConverterLineWidth : MetricFloatConverter
    {
        public MetricFloatConverterLineWidth() : base(MetricUnit.Pt)
        {
        }
    }
}
