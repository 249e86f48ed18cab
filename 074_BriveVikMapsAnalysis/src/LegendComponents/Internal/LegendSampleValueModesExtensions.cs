using BriveVik.Common.Conversion;

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;

namespace BriveVik.Maps.Analysis.LegendComponents.Internal
{

    /// <summary>
    /// Provides conversion extension methods for the enum LegendSampleValueModes
    /// </summary>
    public static class LegendSampleValueModesExtensions
    {
        /// <summary>
        /// Ceck if mode is manual
        /// </summary>
        public static bool IsManual(this LegendSampleValueModes lsvm)
        {
            return (lsvm & LegendSampleValueModes.Auto) == 0;
        }

        /// <summary>
        /// The same mode without its Auto flag (the stored values are kept, not recomputed).
        /// </summary>
        public static LegendSampleValueModes ToNonAuto(this LegendSampleValueModes lsvm)
        {
            return lsvm & ~LegendSampleValueModes.Auto;
        }

        /// <summary>
        /// Ceck if mode is minavgmax
        /// </summary>
        public static bool IsMinAvgMax(this LegendSampleValueModes lsvm)
        {
            return (lsvm & LegendSampleValueModes.MinAvgMax) == LegendSampleValueModes.MinAvgMax;
        }
        /// <summary>
        /// Ceck if mode is aequidistant
        /// </summary>
        public static bool IsAequidistant(this LegendSampleValueModes lsvm)
        {
            return (lsvm & LegendSampleValueModes.Aequidistant) == LegendSampleValueModes.Aequidistant;
        }
        /// <summary>
        /// Ceck if mode is quadratisch
        /// </summary>
        public static bool IsQuadratisch(this LegendSampleValueModes lsvm)
        {
            return (lsvm & LegendSampleValueModes.Quadratisch) == LegendSampleValueModes.Quadratisch;
        }
        /// <summary>
        /// Ceck if mode is geglaettet
        /// </summary>
        public static bool IsGeglaettet(this LegendSampleValueModes lsvm)
        {
            return (lsvm & LegendSampleValueModes.RoundedValues) == LegendSampleValueModes.RoundedValues;
        }

        /// <summary>
        /// Calculates the sample values by min and max values
        /// </summary>
        /// <param name="lsvm">Specifies the value calculation mode</param>
        /// <param name="d">Specifies an enumerable of values to process, first as min and max, alternatively in combination with mode MinAvgMax </param>
        /// <param name="d1">returns smallest value</param>
        /// <param name="d2">returns middle value</param>
        /// <param name="d3">returns highest value</param>
        public static void CalcValues(this LegendSampleValueModes lsvm, IEnumerable d, out double d1, out double d2, out double d3)
        {
            IEnumerable<double> values
                = d
                .Cast<object>()
                .Select(_obj => _obj.ToDoubleOrDefault())
                .Cast<double>();

            // An empty input would make Min and Max throw, so it is checked first; empty input is
            // treated as a min and max of 0.
            bool anything = false;
            foreach (var dummy in values)
            {
                anything = true;
                break;
            }

            CalcValues(
                lsvm,
                anything ? values.Min() : 0,
                anything ? values.Max() : 0,
                out double d1res,
                out double d2res,
                out double d3res);

            d1 = d1res; d2 = d2res; d3 = d3res;
        }

        /// <summary>
        /// Calculates the sample values by min and max values
        /// </summary>
        /// <param name="lsvm">Specifies the value calculation mode</param>
        /// <param name="dMin">Specifies the min value to process</param>
        /// <param name="dMax">Specifies the max value to process</param>
        /// <param name="d1">returns smallest value</param>
        /// <param name="d2">returns middle value</param>
        /// <param name="d3">returns highest value</param>
        public static void CalcValues(this LegendSampleValueModes lsvm, double dMin, double dMax, out double d1, out double d2, out double d3)
        {
            // MinAvgMax gives min, midpoint and max; for example 10 and 40 give 10, 25 and 40.
            if (lsvm.IsMinAvgMax() )
            {
                d1 = dMin;
                d3 = dMax;
                d2 = (d1 + d3) / 2.0;
            }
            else
            {
                double dmin = dMin;
                double dmax = dMax;
                // Ranges that are all positive are anchored at zero: a max of 30 gives 10, 20 and
                // 30.
                if (dmin > 0.0 && dmax > 0.0)
                {
                    dmin = 0.0;
                }
                // Ranges that are all negative are anchored at zero from above: a min of -30 gives
                // -30, -20 and -10.
                if (dmin < 0.0 && dmax < 0.0)
                {
                    dmax = 0.0;
                }
                if (dmin >= 0.0 && dmax >= 0.0)
                {
                    d3 = dmax;
                    d1 = dmax / 3.0;
                    d2 = d1 * 2.0;
                }
                else if (dmin <= 0.0 && dmax <= 0.0)
                {
                    d1 = dmin;
                    d3 = dmin / 3.0;
                    d2 = d3 * 2.0;
                }
                else
                {
                    // A range that spans zero uses min, midpoint and max: -10 and 30 give -10, 10
                    // and 30.
                    d1 = dmin;
                    d3 = dmax;
                    d2 = (d1 + d3) / 2.0;
                }
            }
            // Equal neighbours are pulled apart by a factor of 1.5; when all three values are 0
            // they stay 0.
            if (d1 == d2)
            {
                d1 = d2 / 1.5;
            }
            if (d2 == d3)
            {
                d3 = d2 * 1.5;
            }
            bool all_are_zero = d1 == d3 && d1 == 0.0;
            if (lsvm.IsGeglaettet() && !all_are_zero)
            {
                // The rounding step is a power of ten just below the span. For 333.3 to 1000 the
                // span is 666.7, floor(2.82 - 0.5) = 2 and the step is 100, which gives 300, 700
                // and 1000.
                int num = (int)Math.Floor(Math.Log10(Math.Abs((d1 == d3) ? d1 : (d3 - d1))) - 0.5);
                double num2 = Math.Pow(10.0, (double)num);
                d1 = Math.Round(d1 / num2) * num2;
                // If rounding turns the smallest value into 0 while the input min was not 0, it is
                // raised by one step so it stays visible.
                if(d1 == 0 && dMin != 0)
                {
                    d1 += num2;
                }
                d2 = Math.Round(d2 / num2) * num2;
                d3 = Math.Round(d3 / num2) * num2;
            }
        }
        /// <summary>
        /// Specifies the LevendSampleValueMode to apply by default
        /// </summary>
        public static LegendSampleValueModes DefaultMode = LegendSampleValueModes.Auto | LegendSampleValueModes.Aequidistant | LegendSampleValueModes.RoundedValues;
    }
    /// <summary>
    /// A display-only converter: it formats a mode as text, either as the custom label or as the
    /// automatic label with its variant and rounding.
    /// </summary>
    public class LegendSampleValueModesReadOnlyConverter : TypeConverter
    {
        // Methods
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return (destinationType == typeof(string));
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only conversion to string is supported; any other target type throws.
            if (destinationType != typeof(string))
            {
                throw new NotSupportedException();
            }
            LegendSampleValueModes lsvm1 = (LegendSampleValueModes)value;
            if (lsvm1.IsManual())
            {
                return ShowKlassensummeOptionsConverter_Resources.LegendSampleValueModeBenutzerdefiniert;
            }
            StringBuilder sb = new StringBuilder();
            sb.Append(ShowKlassensummeOptionsConverter_Resources.LegendSampleValueModeAuto);
            sb.Append(" (");
            if (lsvm1.IsMinAvgMax())
            {
                sb.Append(ShowKlassensummeOptionsConverter_Resources.LegendSampleValueModesMinAvgMax);
            }
            else
            {
                sb.Append(ShowKlassensummeOptionsConverter_Resources.LegendSampleValueModesAequidistant);
            }
            sb.Append(", ");
            if (lsvm1.IsGeglaettet())
            {
                sb.Append(ShowKlassensummeOptionsConverter_Resources.LegendSampleValueMode_Geglaettet);
            }
            else
            {
                sb.Append(ShowKlassensummeOptionsConverter_Resources.LegendSampleValueMode_Exakt);
            }
            sb.Append(")");
            return sb.ToString();
        }
    }

}
