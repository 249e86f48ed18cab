/*
 * Converts nullable or boxed chart values into plain doubles. Single values map null to 0. The
 * sequence and array helpers either drop nulls or, if the mode asks for it, write 0 in their
 * place. A null array passes through as null rather than becoming empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BriveVik.Common;
using BriveVik.ColorManagement;

namespace BriveVik.Charts
{
    #region Null-Value Converter
    public static class NullableDoubleConverter
    {
        static public double ToDouble(double? d)
        {
            if (d == null)
            {
                return 0;
            }
            else
            {
                return (double)d;
            }
        }
        static public double ToDouble(object d)
        {
            if (d == null)
            {
                return 0;
            }
            else
            {
                return Convert.ToDouble(d);
            }
        }
        /// <summary>
        /// Runs lazily and drops nulls rather than zeroing them, so {1, null, 3} yields {1, 3} and
        /// positions no longer match the source.
        /// </summary>
        static public IEnumerable<double> ToDoubles(this IEnumerable<double?> daten)
        {
            return from _dn in daten
                   where _dn.HasValue
                   select _dn.Value;
        }
    }

    public static class DoubleArrayConverter
    {
        /// <summary>
        /// SkipNullValues is 0, so it is this enum's default value.
        /// </summary>
        public enum ConversionModes
        {
            SkipNullValues = 0,
            ConvertNullValuesTo0
        }
        public static double?[] ToDoubleNullableArray(double[] array)
        {
            if (array == null)
            {
                return null;
            }
            else
            {
                double?[] copy = new double?[array.Length];
                for (int i = 0; i < array.Length; i++)
                {
                    copy[i] = array[i];
                }
                return copy;
            }
        }

        /// <summary>
        /// The result can be shorter than the input: {1, null, 3} gives {1, 3} with SkipNullValues
        /// and {1, 0, 3} with ConvertNullValuesTo0.
        /// </summary>
        public static double[] ToDoubleArray(double?[] array, ConversionModes cnvMode)
        {
            if (array == null)
            {
                return null;
            }
            else
            {
                List<double> copy = new List<double>();
                for (int i = 0; i < array.Length; i++)
                {
                    if (array[i] == null)
                    {
                        if (cnvMode == ConversionModes.ConvertNullValuesTo0)
                        {
                            copy.Add((double)0.0);
                        }
                    }
                    else
                    {
                        copy.Add((double)array[i]);
                    }
                }
                return copy.ToArray();
            }
        }
    }
    #endregion
}
