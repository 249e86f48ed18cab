/*
 * Calls the setter with the named value only when the bag is not null and the value is non-empty.
 */
using System;

namespace BriveVik.Common.Collections
{
	public static class PropertyBagExtensions
	{
		public static void IfNotEmptyOrNullThen(this PropertyBag pb, string propName, Action<string> setter)
		{
			string val = pb?[propName];

			if (!string.IsNullOrEmpty(val))
				setter(val);
		}
	}
}
