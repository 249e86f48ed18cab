/*
 * Compares two IComparable values by converting both to decimal, so 3 (int) against 2.5 (double)
 * becomes 3m against 2.5m and returns 1. Instance is created once in the static constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BriveVik.Common.Comparison
{
	public class GeneralNumericComparer : IComparer<IComparable>
	{
		public static GeneralNumericComparer Instance
		{
			get;private set;
		} 

		static GeneralNumericComparer()
		{
			GeneralNumericComparer.Instance = new GeneralNumericComparer();
		}

		public int Compare(IComparable x, IComparable y)
		{
			if (x == null)
			{
				throw new ArgumentNullException("x");
			}
			if (y == null)
			{
				throw new ArgumentNullException("y");
			}

			try
			{
				decimal numx = (decimal)Convert.ChangeType(x, typeof(decimal));
				decimal numy = (decimal)Convert.ChangeType(y, typeof(decimal));
				return numx.CompareTo(numy);
			}
			catch
			{
				// Any conversion failure, such as a non-numeric value or one outside the decimal
				// range, comes out as this ArgumentException.
				throw new ArgumentException("Kann diese Elemente nicht numerisch vergleichen");
			}
		}
	}
}
