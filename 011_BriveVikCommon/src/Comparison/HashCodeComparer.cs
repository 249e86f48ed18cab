/*
 * Orders objects by their hash codes, which gives an arbitrary but repeatable order; distinct
 * objects with equal hashes compare as 0.
 */
using System.Collections;
using System.Collections.Generic;

namespace BriveVik.Common.Comparison
{
	public class HashCodeComparer : IComparer, IComparer<object>
	{
		private static int _GetHashCode(object obj)
		{
			if(obj != null) 
			{
				return obj.GetHashCode();
			}
			else 
			{
				// Null maps to int.MinValue, so it never sorts after a non-null value.
				return int.MinValue;
			}
		}

		private static HashCodeComparer s_instance = new HashCodeComparer();

		public static HashCodeComparer Instance
		{
			get
			{
				return s_instance;
			}
		}

		#region IComparer Members
		public int Compare(object x, object y)
		{
			return _GetHashCode(x).CompareTo(_GetHashCode(y));
		}
		#endregion

		#region IComparer<object> Members
		int IComparer<object>.Compare(object x, object y)
		{
			return this.Compare(x, y);
		}
		#endregion
	}
}
