/*
 * Finds the extreme of a sequence: nCmpRes 1 keeps the largest, -1 the smallest. Values that are
 * not IComparable or whose CompareTo throws are skipped, ties keep the earlier value, and an empty
 * sequence gives null.
 */
using System;
using System.Collections;

namespace BriveVik.Data.Aggregation
{
  internal static class MinMaxCalculation
  {
	public static object Calc(IEnumerable objs, int nCmpRes)
	{
	  if (objs == null)
		throw new ArgumentNullException();

	  object retVal = null;
	  foreach (object obj in objs)
	  {
		IComparable o = obj as IComparable;
		if (o != null)
		{
		  try
		  {
			if (retVal == null)
			  retVal = o;
			else
			{
			  if (Math.Sign(o.CompareTo(retVal)) == nCmpRes)
				retVal = o;
			}
		  }
		  catch
		  {
		  }
		}

	  }
	  return retVal;
	}
  }

}
