/*
 * Holds a sorted list of normalized string keys and answers membership by binary search, so every
 * change must keep the list sorted. Keys pass through LTGeneralKeyComparer normalization, with
 * DBNull turned into an empty string. The static CombineFilter merges two filters in place for
 * union, intersection or removal. The keys go to XML as one semicolon-terminated string, with
 * semicolons inside keys escaped; Typ is stored as an attribute.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Collections;
using BriveVik.Common.Xml;
using BriveVik.Common.Comparison;


namespace BriveVik.Maps.Providers.Masks
{
    /// <summary>
    /// ListElementFilter2, Liste von Keys, wird unterstützt als FilterMask. Type regelt die Implementierung.
    /// </summary>
    public class ListElementFilter2 : IFilter, IXmlSerializable, IEnumerable
    {
        /// <summary>
        /// Stored with the keys and round-tripped through XML; nothing in this class reads it when
        /// matching keys.
        /// </summary>
        public Type Typ;

        /// <summary>
        /// Every stored key and every lookup passes through this method, so both sides use the same
        /// string form.
        /// </summary>
        static string NormalizeKey(object key)
        {
            if (key is System.DBNull)
                return string.Empty;

            return (string)LTGeneralKeyComparer.GetNormalizedString(key);
        }

        /// <summary>
        /// Kept in ascending order by the default string comparison, because Contains, Subtract and
        /// ReplaceKey binary-search it. Duplicates are allowed.
        /// </summary>
        List<string> m_normalizedKeysList = new List<string>();

        /// <summary>
        /// Ctor as typical constructor.
        /// </summary>
        /// <param name="al"></param>
        /// <param name="t"></param>
        public ListElementFilter2(ArrayList al, Type t)
        {
            m_normalizedKeysList = new List<string>(al.Count);
            foreach (object key in al)
            {
                m_normalizedKeysList.Add(NormalizeKey(key));
            }
            Typ = t;
            // Sorting after the bulk add sets up the order that lookups depend on.
            m_normalizedKeysList.Sort();
        }

        /// <summary>
        /// Ctor for enumeration based collections.
        /// </summary>
        /// <param name="enm"></param>
        /// <param name="t"></param>
        public ListElementFilter2(IEnumerable<object> enm, Type t)
        {

            foreach (object key in enm)
            {
                m_normalizedKeysList.Add(NormalizeKey(key));
            }
            Typ = t;

            m_normalizedKeysList.Sort();
        }

        /// <summary>
        /// ctor for cloning
        /// </summary>
        public ListElementFilter2()
        {
        }

        public int Count
        {
            get
            {
                // A null list reports zero keys.
                if (m_normalizedKeysList != null)
                    return m_normalizedKeysList.Count;
                else
                    return 0;
            }
        }

        public object this[int n]
        {
            get { return m_normalizedKeysList[n]; }
        }

        /// <summary>
        /// Changes its arguments in place. Example: alt {a,b,c} and neu {b,c,d}. Union adds alt
        /// into neu, giving {a,b,b,c,c,d} with duplicates kept, and returns neu. Intersection
        /// returns alt reduced to {b,c}. Without returns alt reduced to {a}. When alt is null,
        /// every operation except AlterBasic returns neu as it is.
        /// </summary>
        public static ListElementFilter2 CombineFilter(ListElementFilter2 alt, ListElementFilter2 neu, MaskAlterOp alterOp)
        {
            // AlterBasic yields no filter at all.
            if (alterOp == MaskAlterOp.AlterBasic)
                return null;

            if (alterOp == MaskAlterOp.AlterUnion && alt != null)
            {
                neu.Add(alt);
            }
            else if (alterOp == MaskAlterOp.AlterIntersection && alt != null)
            {
                // akts = alt-neu-Schnitt -> alt

                ListElementFilter2 leSchnittIA = new ListElementFilter2(new System.Collections.ArrayList(), alt.Typ);
                // The helper first holds alt minus neu; taking that from alt leaves exactly the
                // keys found in both.
                leSchnittIA.Add(alt);
                leSchnittIA.Subtract(neu);

                alt.Subtract(leSchnittIA);
                return alt;
            }
            else if (alterOp == MaskAlterOp.AlterWithout && alt != null)
            {
                alt.Subtract(neu);
                return alt;
            }

            return neu;
        }

        /// <summary>
        /// Appends the other filter's keys and re-sorts. Duplicates are kept, and the other filter
        /// is not changed.
        /// </summary>
        public void Add(ListElementFilter2 lef)
        {
            m_normalizedKeysList.AddRange(lef.m_normalizedKeysList);
            m_normalizedKeysList.Sort();
        }

        /// <summary>
        /// Removes each key found in lef, including every copy of it. It walks backwards so
        /// RemoveAt does not shift entries still to be checked. lef's list must be sorted, because
        /// it is binary-searched.
        /// </summary>
        public void Subtract(ListElementFilter2 lef)
        {
            List<string> lefukf2 = lef.m_normalizedKeysList;
            for (int i = m_normalizedKeysList.Count - 1; i >= 0; i--)
            {
                if (lefukf2.BinarySearch(m_normalizedKeysList[i]) >= 0)
                    m_normalizedKeysList.RemoveAt(i);
            }
        }

        public void ReplaceKey(object oldKey, object newKey)
        {
            // Does nothing unless the old key is present.
            if (!Contains(oldKey))
                return;

            string normalized_oldKey = NormalizeKey(oldKey);
            string normalized_newKey = NormalizeKey(newKey);

            // Only the first matching copy is removed; removal keeps the list sorted.
            m_normalizedKeysList.Remove(normalized_oldKey);

            // For a missing key, BinarySearch returns the complement of the insertion point, e.g.
            // -3 for index 2, so ~n inserts at the position that keeps the order. A new key that
            // is already present is not added again.
            int n = m_normalizedKeysList.BinarySearch(normalized_newKey);
            if (n >= 0)
                return; // schon in der Liste

            n = ~n;

            m_normalizedKeysList.Insert(n, normalized_newKey);
        }

        public bool Contains(object key)
        {
            // A null list is treated as accepting every key.
            if (m_normalizedKeysList == null)
                return true;

            string normalized_key = NormalizeKey(key);

            return (m_normalizedKeysList.BinarySearch(normalized_key) >= 0);
        }

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return (null);
        }

        /// <summary>
        /// Each key was written with a trailing semicolon, so the last piece after splitting is
        /// empty and is skipped: a;b; splits into a, b and an empty piece. \x01 is turned back into
        /// a semicolon.
        /// </summary>
        void ReadList(XmlReader reader, bool bNormalize)
        {
            string str = reader.ReadString();
            string[] subKeys = str.Split(';');
            for (int i = 0; i < subKeys.Length - 1; i++)
            {
                string subKey = subKeys[i];
                subKey = subKey.Replace('\x01', ';');
                if (bNormalize)
                    subKey = NormalizeKey(subKey);

                m_normalizedKeysList.Add(subKey);
            }
            // Without normalization, keys keep the written order, which WriteXml takes from the
            // already sorted list.
            if (bNormalize)
                m_normalizedKeysList.Sort();

            reader.ReadEndElement();
        }

        void ReadListDef(XmlReader reader)
        {
            ReadList(reader, false);
        }

        void ReadListDefNorm(XmlReader reader)
        {
            ReadList(reader, true);
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);
            // Count only presizes the list.
            int nElements = rh.GetAttribute("Count", 0);
            Typ = rh.GetAttribute("Typ", Typ);

            // When the attribute is missing, keys are normalized and sorted on reading.
            bool mustNormalize = rh.GetAttribute("MustNormalize", true);

            m_normalizedKeysList = new List<string>(nElements);

            XmlReaderDelegate rd = mustNormalize ? new XmlReaderDelegate(ReadListDefNorm) : new XmlReaderDelegate(ReadListDef);

            // When WriteXml found no keys there is no List element, and the filter stays empty.
            rh.AddCustomHandler("List", rd);

            rh.ReadElements(null);
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            LTXmlWriterHelper wh = new LTXmlWriterHelper(writer);

            wh.WriteAttributeString("Count", m_normalizedKeysList.Count);
            wh.WriteAttributeString("Typ", Typ);

            // the keys are written already normalized
            wh.WriteAttributeString("MustNormalize", false);

            StringBuilder sb = new StringBuilder(m_normalizedKeysList.Count * 10);
            for (int i = 0; i < m_normalizedKeysList.Count; i++)
            {
                // Semicolons inside a key become \x01 so they do not end the key early.
                string subKey = m_normalizedKeysList[i].Replace(';', '\x01');
                sb.Append(subKey);

                sb.Append(";");
            }

            if (sb.Length > 0)
                writer.WriteElementString("List", sb.ToString());
        }

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_normalizedKeysList.GetEnumerator();
        }

        #endregion
    }
}
