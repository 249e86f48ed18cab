using System;
using System.Collections;
using System.Collections.Generic;
using BriveVik.Common.Utilities;

namespace BriveVik.Common.Comparison
{
	/// <summary>
	/// Diese Klasse liefert den Comparer, der normalerweise von System.Collections.Comparer.Default
	/// geliefert würde, in der .Net-CLR aber von diesen Collections verwendet wird.
	/// 
	/// Zusätzlich kann man diesen Comparer aber mit AddComparer(...) um neue Vergleichsergebnisse erweitern
	/// die von der Default Implementierung noch nicht geliefert werden können (z. B. ein Hashcode-Comparer)
	/// </summary>
	public class DefaultComparer : System.Collections.IComparer, IComparer<object>
	{
		static Dictionary<Type, System.Collections.IComparer> m_StaticComparer;

		static DefaultComparer()
		{
			m_StaticComparer = new Dictionary<System.Type, System.Collections.IComparer>();
			m_Default = null;

			AddComparer(typeof(object[]), ArrayValuesFirstComparer.Instance);
		}

		private DefaultComparer()
		{
		}

		private static DefaultComparer m_Default = null;

		public static DefaultComparer Default
		{
			get
			{
				if (m_Default == null)
				{
					m_Default = new DefaultComparer();
				}
				return m_Default;
			}
		}

		/// <summary>
		/// The first comparer registered for a type wins; later calls for the same type are
		/// ignored. The static dictionary is not locked.
		/// </summary>
		public static void AddComparer(Type t, IComparer comparer)
		{
			if (m_StaticComparer.ContainsKey(t))
			{
				return;
			}
			m_StaticComparer.Add(t, comparer);
		}

		public int Compare(object x, object y)
		{
			#region Nulls und DBNulls
			if (x == null)
			{
				if (y == null)
				{
					return 0;
				}
				return -1;
			}
			else if (y == null)
			{
				return 1;
			}

			if (x is DBNull)
			{
				if (!(y is DBNull))
				{
					return -1;
				}
				return 0;
			}

			if (y is DBNull)
			{
				return 1;
			}
			#endregion

			// IComparable takes precedence over registered comparers, so a registration cannot
			// override a type that compares itself.
			if (x is System.IComparable)
			{
				return ((IComparable)x).CompareTo(y);
			}

			if (x != null)
			{
				// Registrations are checked in dictionary order and the first match is used.
				foreach (KeyValuePair<Type,IComparer> item in m_StaticComparer)
				{
					if (TypeHelpers.MatchType(x.GetType(), item.Key))
					{
						return item.Value.Compare(x, y);
					}
				}
			}

			return System.Collections.Comparer.Default.Compare(x, y);
		}

		public static bool IsComparable(Type t)
		{
			if (TypeHelpers.MatchType(t, typeof(IComparable)))
			{
				return true;
			}
			foreach (KeyValuePair<Type,IComparer> item in m_StaticComparer)
			{
				if (TypeHelpers.MatchType(t, item.Key))
				{
					return true;
				}
			}
			return false;
		}
	}
}
