using System.Diagnostics;
using System.Runtime.CompilerServices;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Common.Logging;
using BriveVik.Common.TypeConverter;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using static BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Common.Graphics.Metric
{
    public static class MetricUnitExtensions
    {
        /// <summary>
        /// returns the factor to convert the unit to centimeters
        /// </summary>
        /// <remarks>
        /// to convert a SizeFloat to the specified unit, divide.
        /// </remarks>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static float GetCmFactor(this MetricUnit unit)
        {
            // return the value that we have to *divide* by to convert database values to 
            // given units
            const float cm = 1;
            switch (unit)
            {
                case MetricUnit.Cm:
                    return cm;

                case MetricUnit.Mm: // 1mm = 0.1cm
                    return cm/10;

                case MetricUnit.Pt: // 72pt in Inch --> 2.54/72
                    // Computed in double and then cast, so the float holds the rounded result of
                    // the full ratio.
                    return (float) (cm*(2.54/72.0));

                case MetricUnit.M: // 1m = 100cm
                    return cm*100;

                case MetricUnit.Inch: // 1inch = 2.54cm
                    return (float) (cm*(2.54));

                case MetricUnit.Km: // 1km = 100000cm
                    return cm*100000;

                case MetricUnit.Doc: //  300 doc per inch
                    return (float) (cm*(2.54/300.0));

                case MetricUnit.Twip: //  1440 twip per inch
                    return (float) (cm*(2.54/1440.0));

                // 1.609344 km = 160934.4 cm.
                case MetricUnit.UsMile:
                    return (float) (cm*(1.609344*100000));

                case MetricUnit.Yard:
                    return (float) (cm*(0.9144*100));

                case MetricUnit.Foot:
                    return (float) (cm*(0.3048*100));

                case MetricUnit.CssPixel: //  one CSS pixel is 1/96 inch
                    return (float) (cm*2.54/96);

                // Unknown values assert and then fall back to 1, which treats them as centimetres.
                default:
                    TraceHelper.Assert("Invalid MetricUnit", false);
                    return 1;
            }
        }

        /// <summary>
        /// get the number of digits in the normalized value of the specified unit.
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static int GetNumDigits(this MetricUnit unit)
        {
            // The digit counts vary by unit. M with 4 digits resolves 0.0001 m (0.1 mm), and Twip
            // with 0 digits keeps whole twips.
            switch (unit)
            {
                case MetricUnit.Cm:
                    return 2;
                case MetricUnit.Mm:
                    return 1;
                case MetricUnit.Pt:
                    return 1;
                case MetricUnit.M:
                    return 4;
                case MetricUnit.Inch:
                    return 2;
                case MetricUnit.Km:
                    return 1;
                case MetricUnit.Doc:
                    return 1;
                case MetricUnit.Twip:
                    return 0;
                case MetricUnit.UsMile:
                    return 1;
                case MetricUnit.Yard:
                    return 1;
                case MetricUnit.Foot:
                    return 1;
                case MetricUnit.CssPixel:
                    return 1;    
                default:
                    TraceHelper.Assert("Invalid MetricUnit", false);
                    // Unknown units fall back to the Cm precision.
                    return 2;
            }
        }

        // converts a value from one MetricUnit to another
        public static float ChangeUnit(this float value, MetricUnit from, MetricUnit to)
        {
            // All conversions go through SizeFloatConverter, so the factors above are not used
            // here.
            return SizeFloatConverter.ChangeUnit(value, from.ToSizeFloatConverterMeasurementUnit(), to.ToSizeFloatConverterMeasurementUnit());
        }

        public static double ChangeUnit(this double value, MetricUnit from, MetricUnit to)
        {
            return SizeFloatConverter.ChangeUnit(value, from.ToSizeFloatConverterMeasurementUnit(), to.ToSizeFloatConverterMeasurementUnit());
        }

        public static MetricUnit FromGraphicsUnit(GraphicsUnit gu)
        {
            return SizeFloatConverter.ToSizeFloatConverterMeasurementUnit(gu).ToMetricUnit();
        }

        /// <summary>
        /// In non-DEBUG builds the compiler removes calls to this method, including evaluation of
        /// their arguments. Zero counts as invalid.
        /// </summary>
        [Conditional("DEBUG")]
        public static void Verify(this MetricUnit unit)
        {
            TraceHelper.Assert((uint) unit != 0, "Invalid MetricUnit", false);
        }

        /// <summary>
        /// This is a plain static method, not an extension, so unit.ToString() still calls
        /// Enum.ToString. Call it as MetricUnitExtensions.ToString(unit) to get the converter's
        /// text.
        /// </summary>
        public static string ToString(MetricUnit unit)
        {
            return MetricUnitTypeConverter.Instance.ConvertToString(unit);
        }

    }

}
