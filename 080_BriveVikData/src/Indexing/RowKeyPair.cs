/*
 * Pairs a key with a row number so rows can be hashed and sorted by key. Equality and hash codes
 * come from the key, and ordering comes from the key's string form unless a subclass overrides it.
 * _ComparableRowKeyPair orders by the key's own CompareTo. _StringRowKeyPair compares a copy of
 * the key with leading zeros and spaces and trailing spaces removed. Two helpers compare strings
 * from their last character backwards and treat surplus leading '0' characters as insignificant.
 */
using System;

namespace BriveVik.Data.Indexing
{
	public class _RowKeyPair : IComparable
	{
		public int Row;
		public object Key;
		
		public _RowKeyPair( object key, int row )
		{
			Row = row;
			Key = key;
		}

        /// <summary>
        /// Walks both strings from the end. Once the shorter one runs out, the rest of the longer
        /// one must be all '0'. Example: "007" vs "7" matches '7', then the leftover "00" is all
        /// zeros, so the result is true.
        /// </summary>
        public bool QuickEqualsStringEx(string s1, string s2)
        {
            if (object.ReferenceEquals(s1, s2))
                return true;

            int k = s1.Length - 1;
            int r = s2.Length - 1;
            for (; k >= 0 && r >= 0; r--, k--)
            {
                if (s1[k] != s2[r])
                    return false;

            }

            if (r == -1 && k == -1)
                return true;

            while (k >= 0) if (s1[k--] != '0') return false;
            while (r >= 0) if (s2[r--] != '0') return false;


            return true;
        }

        static char[] nullen = { '0' };


        /// <summary>
        /// Uses the same backward walk, and the first differing character from the right decides
        /// the result. For example, "12" vs "21" compares '2' with '1' and returns 1.
        /// </summary>
        public int QuickCompareStringEx(string s1, string s2)
        {
            if (object.ReferenceEquals(s1, s2))
                return 0;
            
            int k = s1.Length - 1;
            int r = s2.Length - 1;
            for (; k >= 0 && r >= 0; r--, k--)
            {
                if (s1[k] < s2[r]) return -1;
                if (s1[k] > s2[r]) return 1;

            }

            if (r == -1 && k == -1)
                return 0;

            while (k >= 0) if (s1[k--] != '0') return 1;
            while (r >= 0) if (s2[r--] != '0') return -1;


            return 0;
        }


		
		/// <summary>
		/// The row number plays no part, and an argument that is not a _RowKeyPair makes the cast
		/// throw.
		/// </summary>
		public override bool Equals(object obj)
		{
			_RowKeyPair a = (_RowKeyPair)obj;
			return Key.Equals( a.Key );

		}

		public override int GetHashCode()
		{
			return Key.GetHashCode(); 
		}

		#region IComparable Members

		/// <summary>
		/// Compares ToString() forms, so numeric keys order as text: 10 sorts before 9.
		/// </summary>
		public virtual int CompareTo(object obj)
		{
			_RowKeyPair a = (_RowKeyPair)obj;
			return Key.ToString().CompareTo(a.Key.ToString());
		}

		#endregion
	}

	public class _ComparableRowKeyPair : _RowKeyPair
	{
		IComparable cmp;

		public _ComparableRowKeyPair( IComparable key, int row ) : base(key,row)
		{
			cmp = key;
		}
		public override int CompareTo(object obj)
		{
			_ComparableRowKeyPair a = (_ComparableRowKeyPair)obj;
			return cmp.CompareTo((IComparable)a.cmp);
		}
	}

	public class _StringRowKeyPair : _RowKeyPair
	{
		static char[] csTrimStart =  { '0',' ' };
		static char[] csTrimEnd =  { ' ' };
		string sKeyNorm;

		/// <summary>
		/// The key is normalized once here. "00 42 " becomes "42", so it equals and hashes like
		/// "42", and an all-zero key becomes empty.
		/// </summary>
		public _StringRowKeyPair( string key, int row ) : base(key,row)
		{
			sKeyNorm = key.TrimStart(csTrimStart);
			sKeyNorm = sKeyNorm.TrimEnd(csTrimEnd);
		}
		public override bool Equals(object obj)
		{
			_StringRowKeyPair a = (_StringRowKeyPair)obj;
			return sKeyNorm.Equals(a.sKeyNorm);
		}

		public override int GetHashCode()
		{
			return sKeyNorm.GetHashCode();
		}
		public override int CompareTo(object obj)
		{
			_StringRowKeyPair a = (_StringRowKeyPair)obj;
			return sKeyNorm.CompareTo(a.sKeyNorm);
		}
	}

}
