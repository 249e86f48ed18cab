using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Charts.Internal
{
	/// <summary>
	/// Provides a number of converting methods for <see cref="System.Double"/> values
	/// and a combination of related overloads.
	/// </summary>
	public static class DoubleArrayConverter
	{
        /// <summary>
        /// Convert an array of <see cref="System.Double"/>s to an nullable array of <c>Double?</c>.
        /// </summary>
        /// <param name="array">array to convert</param>
        /// <returns>an array of unboxed, nullable <c>Double?</c> values</returns>
        public static Double?[] ToDoubleNullableArray(this double[] array)
        {
			// A null input yields null rather than an empty array.
			if (array == null)
			{
				return null;
			}
            var result = new Double?[array.Length];

			for (int i = 0; i < array.Length; i++)
			{
				result[i] = array[i];
			}
			return result;
        }

        /// <summary>
        /// Convert an array of nullable <see cref="System.Double"/>s to a non-nullable array of <see cref="System.Double"/>.
        /// Mode defines the way <c>null</c> values are converted.
        /// </summary>
        /// <param name="array">array to convert</param>
        /// <param name="cnvMode">conversion mode to use</param>
        /// <returns>an array of unboxed <c>Double?</c> values as unboxed <see cref="System.Double"/> type</returns>
		public static double[] ToDoubleArray(Double?[] array, ConversionModes cnvMode)
		{
			if (array == null)
			{
				return null;
			}
			// With SkipNullValues the result can be shorter than the input, so indexes no longer
			// match. Example: [1, null, 3] gives [1, 3], while ConvertNullValuesTo0 gives [1, 0,
			// 3].
			var result = new List<double>();
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i].HasValue)
				{
					result.Add(array[i].Value);
				}
				else if (cnvMode == ConversionModes.ConvertNullValuesTo0)
				{
					result.Add(0);
				}
			}

			return result.ToArray();
		}
        /// <summary>
        /// Mode to use when converting a nullable value to a non-nullable value.
        /// </summary>
        public enum ConversionModes
        {
            /// <summary>
            /// Skip <c>null</c> values.
            /// </summary>
            SkipNullValues,
            /// <summary>
            /// Convert <c>null</c> values to <c>0</c>.
            /// </summary>
            ConvertNullValuesTo0,
        }
    }
}
