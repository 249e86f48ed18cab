/*
 * Lets property grids show map zoom levels as integer or single values. Both converters offer
 * levels 0 to 21 as suggestions but still accept other numbers. Each level is shown with an
 * approximate map scale, for example "5 (1:…)". Parsing keeps only the text before the first space
 * or tab, so a displayed string converts back to its zoom number.
 */
using System;
using System.ComponentModel;

namespace BriveVik.Maps.Providers.OgcApi.ComponentModel
{
    public class ZoomlevelConverter : Int32Converter
    {
        #region [TypeConverter Overrides]
        /// <summary>
        /// Returning true lets the editor show a drop-down of the values from GetStandardValues.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Builds the suggestion list 0, 1, …, 21, which is 22 entries in ascending order.
        /// </summary>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            int[] vals = new int[22];
            for (int i = 0; i < 22; i++)
            {
                vals[i] = i;
            }
            return new TypeConverter.StandardValuesCollection(vals);
        }

        /// <summary>
        /// False makes the list advisory, so a typed level outside 0 to 21 still reaches
        /// ConvertFrom.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        /// <summary>
        /// First computes dc as the width in metres of 2^z tiles of tilePixelWidth pixels at the
        /// given dpi (pixels / dpi = inches, times 0.0254). It then returns 40000000 divided by
        /// that width. For example, z = 0, dpi 96 and width 255 give dc ≈ 0.0675 and a scale of
        /// about 592.9 million. Each extra level halves the scale.
        /// </summary>
        private static float MercZoomLevelToScale(float z, float dpi, Int32 tilePixelWidth)
        {
            float dc = (float)(Math.Pow(2, z) * tilePixelWidth / dpi * 0.0254);
            float scale = 40000000 / dc;
            return scale;
        }

        /// <summary>
        /// Uses fixed defaults of 96 dpi and a tile width of 255 pixels.
        /// </summary>
        private static float MercZoomLevelToScale(float z)
        {
            return MercZoomLevelToScale(z, 96, 255);
        }

        /// <summary>
        /// For any non-null value, returns a string whatever destinationType asks for. The value
        /// must be a boxed Int32, because the cast throws otherwise. The output shows the zoom
        /// level, then the scale passed through MathEx.Glaetten with 3, formatted with digit
        /// grouping and no decimals.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, global::System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (value != null)
            {
                Int32 z = (Int32)value;
                return String.Format("{0} (1:{2:#,0})", z, BriveVik.Maps.Providers.OgcApi.Properties.Resources.etwa, MathEx.Glaetten(MercZoomLevelToScale(z), 3));
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// For a string such as "7 (1:4,000,000)", the split gives several tokens and only "7" goes
        /// to the base parser. A string without a space or tab is parsed whole.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, global::System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                string[] val = ((string)value).Split(new char[] { ' ', '\t' });
                if (val.Length > 1)
                {
                    return base.ConvertFrom(context, culture, val[0]);
                }
            }
            return base.ConvertFrom(context, culture, value);
        }
        #endregion
    }

    /// <summary>
    /// Does the same job as ZoomlevelConverter for single-precision properties. The suggestions are
    /// still the whole numbers 0 to 21.
    /// </summary>
    public class ZoomlevelConverterF : SingleConverter
    {
        #region [TypeConverter Overrides]
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            int[] vals = new int[22];
            for (int i = 0; i < 22; i++)
            {
                vals[i] = i;
            }
            return new TypeConverter.StandardValuesCollection(vals);
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        private static float MercZoomLevelToScale(float z, float dpi, Int32 tilePixelWidth)
        {
            float dc = (float)(Math.Pow(2, z) * tilePixelWidth / dpi * 0.0254);
            float scale = 40000000 / dc;
            return scale;
        }

        private static float MercZoomLevelToScale(float z)
        {
            return MercZoomLevelToScale(z, 96, 255);
        }

        /// <summary>
        /// Accepts a boxed float, or else casts to Int32, so a boxed type of any other kind throws.
        /// Both branches produce the same "level (1:scale)" text.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, global::System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (value != null)
            {
                if (value is float)
                {
                    float z = (float)value;
                    return String.Format("{0} (1:{1:#,0})", z, MathEx.Glaetten(MercZoomLevelToScale(z), 3));
                }
                else
                {
                    Int32 z = (Int32)value;
                    return String.Format("{0} (1:{1:#,0})", z, MathEx.Glaetten(MercZoomLevelToScale(z), 3));
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Drops everything after the first space or tab before the base converter parses the
        /// number, so the displayed scale suffix is ignored.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, global::System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                string[] val = ((string)value).Split(new char[] { ' ', '\t' });
                if (val.Length > 1)
                {
                    return base.ConvertFrom(context, culture, val[0]);
                }
            }
            return base.ConvertFrom(context, culture, value);
        }
        #endregion
    }
}
