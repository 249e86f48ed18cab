/*
 * Heuristics over a sequence of values: whether all are whole numbers, whether all are distinct,
 * and whether the sorted numbers mostly lie close together.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace System
{
	/// <summary>
	/// 
	/// </summary>
	public static class DataAnalysisHelper
	{
		/// <summary>
		/// 
		/// </summary>
		public static bool IsIntegral(object w)
		{
			// Only these integer types count, so long, byte and decimal values return false.
			// Floats count when whole, e.g. 3.0 but not 3.5, and NaN fails the test.
			if (w is int || w is uint || w is short || w is ushort)
			{
				return true;
			}
			if (w is float || w is double)
			{
				double v = Convert.ToDouble(w);
				return (v == Math.Floor(v));
			}
			return false;
		}

		/// <summary>
		/// 
		/// </summary>
		public static bool AllIntegral<T>(this IEnumerable<T> data)
		{
			// Null and DBNull are ignored, so an empty or all-null sequence returns true.
			return data.Where(t => t != null && !(t is DBNull)) .All(t => IsIntegral(t));
		}

		/// <summary>
		/// 
		/// </summary>
		public static bool IsUnique<T>(this IEnumerable<T> data)
		{
			// Uses default equality and enumerates the sequence twice.
			return data.Count() == data.Distinct().Count();
		}

		/// <summary>
		/// 
		/// </summary>
		public static bool IsNonarithmeticNumber<T>(this IEnumerable<T> data)
		{
			return IsNonarithmeticNumber<T>(data, 50f, data.Count(), 1);
		}

		/// <summary>
		/// 
		/// </summary>
		public static bool IsNonarithmeticNumber<T>(this IEnumerable<T> data, float fPercent, int nCheckMax, int nDiffCounted)
		{
			// A sequence typed as string returns true without looking at the values.
			if (typeof(T) == typeof(string))
			{
				return true;
			}
			List<double> ld = new List<double>();
			foreach (T t in data)
			{
				if (t != null && !(t is DBNull))
				{
					try
					{
						double d = Convert.ToDouble(t);
						
						//... ungebrochene Typen ?
						if (d != Math.Floor(d))
						{
							return false;
						}

						ld.Add(d);
						if (ld.Count > nCheckMax)
						{
							break;
						}
					}
					catch (Exception)
					{
						return false;
					}
				}
			}
		
			ld.Sort();
			
			int nNonArith = 0;
			// Returns true once the count of adjacent gaps of at most nDiffCounted reaches this
			// share, e.g. 3, 1, 2, 10 sorts to 1, 2, 3, 10, needs 4*50/100 = 2 such gaps and finds
			// them between 1, 2 and 3. With fewer than two values it returns false.
			int nEntryCount = (int)((ld.Count * fPercent) / 100F);
			for (int j = 1; j < ld.Count; j++)
			{
				if (ld[j] - ld[j - 1] <= nDiffCounted)
				{
					nNonArith++;
					if (nNonArith >= nEntryCount)
					{
						return true;
					}
				}
			}

			return false;
		}
	}
}
