/*
 * Folds booleans into a TriState: a value shared by all gives False or True, and any mix gives
 * Tri.
 */
using System.Collections.Generic;

namespace BriveVik.Data.Common.Columns.RowState
{
	public static class TriStateExtensionMethods
	{
		public static TriState ToTriState(bool b)
		{
			if (b == false)
				return TriState.False;
			else
				return TriState.True;
		}

		public static TriState ToTriState(IEnumerable<bool> booleanValues)
		{
			// The cast 255 marks that no value has been seen yet, and an empty sequence returns it
			// unchanged; for true, true, false the state goes True, True, Tri, and Tri then stays.
			var noccupied = (TriState)255;
			var ztriState = noccupied;
			foreach (var b in booleanValues)
			{
				if (ztriState == noccupied)
					ztriState = ToTriState(b);
				else if (ztriState != ToTriState(b))
					ztriState = TriState.Tri;
			}
			return ztriState;
		}

		public static TriState ToTriState(this bool b1, bool b2)
		{
			return ToTriState(
				new[] { b1, b2 }
			);
		}
	}
}
