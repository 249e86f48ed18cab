using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Charts.Internal
{
	/// <summary>
	/// Provides several convert methods for expressions of unboxing nullable <c>Double?</c>
	/// to <see cref="System.Double"/>.
	/// </summary>
	public static class NullableDoubleConverter
	{
		/// <summary>
		/// Unbox a nullable <see cref="System.Double"/> value.
		/// </summary>
		/// <param name="d">the value the convert</param>
		/// <returns>an unboxed <see cref="System.Double"/></returns>
		public static double ToDouble(this double? d)
		{
			// Null, NaN and both infinities all become 0, so callers always get a finite number.
			if (d.HasValue == false || d.HasValue == false || double.IsNaN(d.Value) || double.IsInfinity(d.Value))
			{
				return 0;
			}

			return d.Value;
		}

        /// <summary>
        /// Unbox a nullable <see cref="System.Double"/> value.
        /// </summary>
        /// <param name="d">the value the convert</param>
        /// <returns>an unboxed <see cref="System.Double"/></returns>
		public static double ToDouble(this object d)
		{
            return BriveVik.Common.Conversion.LTConvert.ToFiniteDoubleOrDefault(d);
		}

        /// <summary>
        /// Unbox a sequence of nullable <see cref="System.Double"/> values.
        /// </summary>
        /// <param name="daten">nullable <see cref="System.Double"/> values to convert</param>
        /// <returns>an unboxed sequence of <see cref="System.Double"/> values</returns>
		public static IEnumerable<double> ToDoubles(this IEnumerable<double?> daten)
		{
			return daten
				.Where(_dn => _dn.HasValue)
				.Select(_dn2 => _dn2.Value)
				.Cast<double>();
		}
	}
}
