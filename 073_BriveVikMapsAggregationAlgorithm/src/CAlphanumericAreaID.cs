/*
 * Wraps an area key string and compares, orders and hashes it through one static comparer that all
 * instances share. Two sentinel strings mark an empty id and an unassigned one. GetKey turns the
 * unassigned sentinel into DBNull for lookups in data tables, and the object constructor maps null
 * and DBNull back to the sentinels. SetDefaultComparer changes equality, ordering and hash codes
 * of every existing instance at once. It should therefore run before any ids are placed in hashed
 * collections.
 */
using System;
using System.Collections;
using System.Globalization;

namespace BriveVik.Maps.Aggregation.Algorithms
{
    public class CAlphanumericAreaID
    {
        /// <summary>
        /// Sentinel for an empty id; IsEmpty tests for it and SetEmpty sets it.
        /// </summary>
        public static string AID_NULL = "_AID_NULL_";
        public static string AID_NICHT_ZUGEORDNET = "_AID_NICHT_ZUGEORDNET_";

        public static CAlphanumericAreaID NichtZugeordnet = new CAlphanumericAreaID(AID_NICHT_ZUGEORDNET);

        /// <summary>
        /// Stays null after the parameterless constructor; then GetKey returns null, and Format and
        /// GetLength throw.
        /// </summary>
        private string m_str;

        // Konstruktoren
        public CAlphanumericAreaID()
        {
        }

        public CAlphanumericAreaID(CAlphanumericAreaID aid)
        {
            m_str = aid.m_str;
        }

        public CAlphanumericAreaID(long ll)
        {
            m_str = Convert.ToString(ll);
        }

        public CAlphanumericAreaID(string s)
        {
            m_str = s;
        }

        /// <summary>
        /// Maps null to the empty sentinel and DBNull to the unassigned one; any other value is
        /// stored as its ToString text.
        /// </summary>
        public CAlphanumericAreaID(object s)
        {
            if (s == null)
            {
                m_str = CAlphanumericAreaID.AID_NULL;
                return;
            }
            else if (s == System.DBNull.Value)
            {
                m_str = CAlphanumericAreaID.AID_NICHT_ZUGEORDNET;
                return;
            }
            else
                m_str = (string)s.ToString().Clone();
        }

        /// <returns>DBNull, wenn nicht zugeordnet</returns>
        public object GetKey()
        {
            // Plain string equality, so only the exact sentinel text maps to DBNull.
            string str = m_str;
            if(str == AID_NICHT_ZUGEORDNET)
                return System.DBNull.Value;
            else
                return m_str;
        }

        /// <summary>
        /// The hash comes from the replaceable comparer when it can hash, otherwise from the
        /// default string hash; the latter stays consistent only while that comparer is ordinal-like.
        /// </summary>
        public override int GetHashCode()
        {
            object s = this.GetKey();
            if (s == null)
            {
                return 0;
            }

            IEqualityComparer eq = GetDefaultComparer() as IEqualityComparer;
            int iRet = (eq != null) ? eq.GetHashCode(s) : s.GetHashCode();
            return iRet;
        }

        // -------------------------------------
        // Formatiert die AGS als n Stellen String
        public string Format(ushort n)
        {
            // Pads with leading zeros up to n characters but never truncates: "123" with n = 5
            // gives "00123", while "1234567" stays as it is.
            string str = m_str;
            int len = str.Length;
            if (len < n)
            {
                str = str.PadLeft((int)n, '0');
            }
            return str;
        }

        // -------------------------------------
        // Umwandlung in einen String
        public override string ToString()
        {
            return m_str;
        }

        // -------------------------------------
        // Statisch: Gibt den AID-Vergleicher zurück
        static IComparer GetDefaultComparer()
        {
            return m_defaultComparer;
        }

        /// <summary>
        /// Culture-sensitive and case-sensitive, using the culture that is current when the type is
        /// initialised.
        /// </summary>
        static IComparer m_defaultComparer =
            StringComparer.Create(CultureInfo.CurrentCulture, false);

        // -------------------------------------
        // Statisch: Legt den AID-Vergleicher fest
        public static void SetDefaultComparer(IComparer s)
        {
            // With null, every comparison operator throws InvalidOperationException, and
            // GetHashCode falls back to the object's own hash.
            m_defaultComparer = s;
        }

        public override bool Equals(object obj)
        {
            // Rejects null too; otherwise defers to operator ==, so equality follows the shared
            // comparer.
            if (!(obj is CAlphanumericAreaID))
            {
                return false;
            }

            return (this == (CAlphanumericAreaID)obj);
        }

        // -------------------------------------
        // Vergleicher
        public static bool operator <(CAlphanumericAreaID aid1, CAlphanumericAreaID aid2)
        {
            // Neither < nor > accepts a null operand, since both read m_str directly.
            if (GetDefaultComparer() == null)
            {
                throw new InvalidOperationException("Kein DefaultComparer gesetzt");
            }
            // Any negative result counts as less.
            return GetDefaultComparer().Compare(aid1.m_str, aid2.m_str) < 0;
        }

        public static bool operator >(CAlphanumericAreaID aid1, CAlphanumericAreaID aid2)
        {
            if (GetDefaultComparer() == null)
            {
                throw new InvalidOperationException("Kein DefaultComparer gesetzt 1");
            }
            return GetDefaultComparer().Compare(aid1.m_str, aid2.m_str) > 0;
        }

        /// <summary>
        /// A null reference equals only another null reference.
        /// </summary>
        public static bool operator ==(CAlphanumericAreaID aid1, CAlphanumericAreaID aid2)
        {
            if (GetDefaultComparer() == null)
            {
                throw new InvalidOperationException("Kein DefaultComparer gesetzt 2");
            }
            // Reference check first, so two nulls are equal and no null operand reaches the
            // comparer.
            if (ReferenceEquals(aid1, aid2))
                return true;
            if (ReferenceEquals(aid1, null) || ReferenceEquals(aid2, null))
                return false;
            return GetDefaultComparer().Compare(aid1.m_str, aid2.m_str) == 0;
        }

        public static bool operator !=(CAlphanumericAreaID aid1, CAlphanumericAreaID aid2)
        {
            if (GetDefaultComparer() == null)
            {
                throw new InvalidOperationException("Kein DefaultComparer gesetzt 3");
            }
            return !(aid1 == aid2);
        }

        // -------------------------------------
        // Laenge
        public ushort GetLength()
        {
            // The cast keeps only the low 16 bits of the length, so a length of 65536 reads as 0.
            return (ushort)m_str.Length;
        }

        // -------------------------------------
        // Empty
        public bool IsEmpty()
        {
            // True only for the empty sentinel; a null or zero-length string does not count as
            // empty.
            string str = m_str;
            return str == AID_NULL;
        }

        // -------------------------------------
        // set to Empty
        public void SetEmpty()
        {
            m_str = AID_NULL;
        }
    }
}
