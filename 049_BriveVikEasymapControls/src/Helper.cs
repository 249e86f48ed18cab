using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Easymap.Controls
{
	public static class Helper
	{
		/// <summary>
		/// Keeps the first element per key, in order of each key's first appearance. Evaluation is
		/// lazy.
		/// </summary>
		public static IEnumerable<T> DistinctBySelector<T, TK>(this IEnumerable<T> source, Func<T, TK> selector)
		{
			var grouped = source.GroupBy(selector);
			foreach(var grp in grouped)
			{
				yield return grp.First();
			}
		}

		/// <summary>
		/// The elements that are of type T (others are skipped), in their order. Evaluation is lazy.
		/// </summary>
		public static IEnumerable<T> WhereType<T>(this System.Collections.IEnumerable source)
		{
			return source.OfType<T>();
		}
	}
}
