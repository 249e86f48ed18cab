/*
 * Keeps a sparse, integer-keyed property bag. Only values that are not reference-equal to
 * DefaultValue are stored in the underlying dictionary, and a read of an absent key falls back to
 * DefaultValue. Because writing the default deletes the key, NonDefaultCount can simply report
 * Count, and Reset, Init and NonDefaultValues work from the stored entries alone. The XML form is
 * the base dictionary content followed by the default under "DefVal".
 */
using BriveVik.Common.Xml;
using System;
using System.Collections.Generic;

namespace BriveVik.Common.Collections.PropertyBags
{
    public class PropertyHashtable<T> : NotifyingDictionary<Int32, T>, IPropertyBag<T> where T : class
    {
        private T m_defValue;

        public PropertyHashtable() { }

        public PropertyHashtable(T defaultValue)
        {
            this.DefaultValue = defaultValue;
        }

        public T this[Int32 n]
        {
            get
            {
                return this.TryGetValue(n, out T t) ? t : DefaultValue;
            }
            set
            {
                // The default is compared by reference, so an equal but distinct object is still
                // stored. Writing the exact default instance deletes the key: this[3] =
                // DefaultValue removes key 3.
                if (ReferenceEquals(value, this.DefaultValue))
                {
                    Remove(n);
                    return;
                }
                base[n] = value;
            }
        }

        public T DefaultValue
        {
            get { return m_defValue; }
            set { m_defValue = value; }
        }

        public void Reset()
        {
            this.Clear();
        }

        public void Reset(Int32 n)
        {
            this.Remove(n);
        }

        public void Init(IPropertyBag<T> pb)
        {
            Reset();
            foreach (var item in pb.NonDefaultValues)
            {
                this[item.Key] = item.Value;
            }
        }

        public override void ReadXml(System.Xml.XmlReader reader)
        {
            var xmlReader = new LTXmlReaderHelper(reader);

            xmlReader.ReadElements(base.ReadXml);

            // WriteXml writes the default as a one-item collection after the base content, so it
            // is read back in that order and taken from index 0.
            var defVal = (NotifyingCollection<T>)xmlReader.Read("DefVal", null);
            this.DefaultValue = defVal[0];
        }

        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            var xmlWriter = new LTXmlWriterHelper(writer);

            xmlWriter.WriteBaseClass(base.WriteXml);

            var defVal = new NotifyingCollection<T>();
            defVal.Add(this.DefaultValue);
            xmlWriter.Write("DefVal", defVal);
        }

        public Int32 NonDefaultCount
        {
            get 
            {
                return this.Count;
            }
        }


        public IEnumerable<KeyValuePair<int, T>> NonDefaultValues
        {
            get
            {
                var values = new List<KeyValuePair<int, T>>();
                // The keys are copied into a list, so the result stays valid if the table changes
                // while a caller iterates it.
                foreach (var item in m_table.Keys)
                {
                    values.Add(new KeyValuePair<int, T>(item, this[item]));
                }

                return values;
            }
        }
    }
}
