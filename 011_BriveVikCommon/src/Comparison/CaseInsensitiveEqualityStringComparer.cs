/*
 * Case-insensitive string equality for dictionaries and LINQ. Equals defers to a
 * CaseInsensitiveComparer bound to one culture, and GetHashCode lowercases in that same culture,
 * so strings that compare equal get equal hash codes. The parameterless constructor and Default
 * use the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace BriveVik.Common.Comparison
{
	/// <summary>
	/// Erlaubt case-insensitive vergleichen in Dictionaries, Linq-Befehlen etc.
	/// </summary>
	public class CaseInsensitiveEqualityStringComparer : IEqualityComparer<string>
	{
		private static CaseInsensitiveEqualityStringComparer s_default = new CaseInsensitiveEqualityStringComparer();

		public static CaseInsensitiveEqualityStringComparer Default { get { return s_default; } }

		/// <summary>
		/// Public and writable; replacing it without a matching myCultureInfo would let Equals and
		/// GetHashCode work with different cultures.
		/// </summary>
		public CaseInsensitiveComparer myComparer;

		private System.Globalization.CultureInfo myCultureInfo;

		public CaseInsensitiveEqualityStringComparer()
		{
			this.myComparer = new CaseInsensitiveComparer(System.Globalization.CultureInfo.InvariantCulture);
			this.myCultureInfo = System.Globalization.CultureInfo.InvariantCulture;
		}

		public CaseInsensitiveEqualityStringComparer(System.Globalization.CultureInfo myCulture)
		{
			this.myComparer = new CaseInsensitiveComparer(myCulture);
			this.myCultureInfo = myCulture;
		}


		public bool Equals(string x, string y)
		{
			if (myComparer.Compare(x, y) == 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// ToLower uses the same culture as Equals. A null obj throws.
		/// </summary>
		public int GetHashCode(string obj)
		{
			return obj.ToString().ToLower(this.myCultureInfo).GetHashCode();
		}
	}
}
