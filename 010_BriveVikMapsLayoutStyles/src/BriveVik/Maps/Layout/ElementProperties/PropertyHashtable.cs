/*
 * Stores an IPropertyBag sparsely in a dictionary keyed by index. Only values that differ from
 * DefaultValue are kept, so reading a missing key gives the default and writing the default
 * removes the key. Because of this, NonDefaultCount is simply the dictionary count. XML output
 * writes the entries and then a one-element DefVal collection, and reading takes the default back
 * from it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common.Collections;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;

namespace BriveVik.Maps.Layout.ElementProperties
{
    /// <summary>
    /// Hashtable implementation of an IPropertyBag&lt;T&gt; (sparse array)
    /// </summary>
    public class PropertyHashtable<T> : NotifyingDictionary<int, T>,
                        IPropertyBag<T> where T : class
    {
        private T m_defValue;

        public PropertyHashtable()
        {
            // nothing
        }

        public PropertyHashtable(T defaultValue)
        {
            DefaultValue = defaultValue;
        }

        public T this[int n]
        {
            get
            {
                T val;
                if (!TryGetValue(n, out val))
                {
                    return this.DefaultValue;
                }

                return val;
            }
            set
            {
                // The == here compares references, because T is only constrained to class. A
                // distinct object that equals the default by value is still stored.
                if (value == this.DefaultValue)
                {
                    Remove(n);
                    return;
                }

                base[n] = value;
            }
        }

        #region IPropertyBag Members

        public T DefaultValue
        {
            get { return m_defValue; }
            // Changing the default leaves stored entries alone, so an entry equal to the new
            // default stays in the table and is still counted.
            set
            {
                m_defValue = value;
                
            }
        }

        public void Reset()
        {
            Clear();
        }

        public void Reset(int n)
        {
            Remove(n);
        }

        public void Init(IPropertyBag<T> pb)
        {
            // Clearing first means keys missing from the source bag do not survive the copy.
            Reset();

            foreach (var p in pb.NonDefaultValues)
            {
                this[p.Key] = p.Value;
            }
        }

        public int NonDefaultCount
        {
            get { return Count; }
        }

        public IEnumerable<KeyValuePair<int, T>> NonDefaultValues
        {
            get
            {
                var l = new List<KeyValuePair<int, T>>();
                foreach (int key in m_table.Keys)
                    l.Add(new KeyValuePair<int, T>(key, this[key]));

                return l;
            }
        }

        #endregion
        
        #region IXmlSerializable Members

        public override void ReadXml(XmlReader reader)
        {
            var rh = new LTXmlReaderHelper(reader);

            NotifyingCollection<T> dv = new NotifyingCollection<T>();
            // The handler is registered before the elements are read, so it is in place when the
            // DefVal element is met.
            rh.AddCustomHandler("DefVal", dv.ReadXml);

            // read collection content
            rh.ReadElements(base.ReadXml);

            // Unless exactly one default was read, DefaultValue keeps its previous value.
            if (dv.Count == 1)
            {
                DefaultValue = dv[0];
            }
            else
            {
                TraceHelper.Assert();
            }
        }
        #endregion

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper wh = new LTXmlWriterHelper(writer);

            wh.WriteBaseClass(base.WriteXml);

            // store default value
            var dv = new NotifyingCollection<T>();
            dv.Add(DefaultValue);
            wh.Write("DefVal", dv, new LTXmlWriterHelper.WriteOptions(false));
        }
    }
}
