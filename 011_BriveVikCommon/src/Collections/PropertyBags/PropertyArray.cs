using BriveVik.Common.Xml;
using System;
using System.Collections.Generic;

namespace BriveVik.Common.Collections.PropertyBags
{
    /// <summary>
    /// List of properties indexed by position, where unset slots read as DefaultValue. "Default"
    /// means the same reference as DefaultValue, not an equal value.
    /// </summary>
    public class PropertyArray<T> : NotifyingCollection<T>, IPropertyBag<T> where T : class
    {
        private T m_defaultValue;

        public PropertyArray() { }

        public PropertyArray(T defaultValue, Int32 nDefaultSize)
        {
            this.DefaultValue = defaultValue;
            this.EnsureSize(nDefaultSize);
        }

        /// <summary>
        /// Reading past the end gives the default; writing the default past the end is a no-op,
        /// while any other value out of range grows the array first.
        /// </summary>
        public T this[Int32 n]
        {
            get
            {
                if (n >= Count)
                {
                    return DefaultValue;
                }
                return base[n];
            }
            set
            {
                if (ReferenceEquals(value, this.DefaultValue) && n >= Count)
                {
                    return;
                }
                if (n >= Count)
                {
                    EnsureSize(n + 1);
                }
                base[n] = value;
            }
        }

        /// <summary>
        /// Setting Capacity below Count would fail, so Capacity is only set when n exceeds the current size.
        /// </summary>
        public void EnsureSize(Int32 n)
        {
            if (n > Count)
            {
                Capacity = n;
            }
            for (int i = Count; i < n; i++)
            {
                this.Add(DefaultValue);
            }
        }

        public void Reset()
        {
            for (int i = 0; i < Count; i++)
            {
                this[i] = DefaultValue;
            }
        }

        public void Reset(Int32 n)
        {
            this[n] = DefaultValue;
        }

        /// <summary>
        /// The array is sized to one past the largest key, so the slot at that index is covered by
        /// EnsureSize; keys 0 and 5 size it to 6 and writing index 5 stays in range.
        /// </summary>
        public void Init(IPropertyBag<T> pb)
        {
            this.Reset();
            Int32 nMax = 0;
            foreach (var item in pb.NonDefaultValues)
            {
                nMax = Math.Max(nMax, item.Key + 1);
            }
            this.EnsureSize(nMax);
            foreach (var item in pb.NonDefaultValues)
            {
                this[item.Key] = item.Value;
            }
        }

        /// <summary>
        /// The default is saved as a one-item collection named "DefVal" so that a null default can
        /// still be written and read back.
        /// </summary>
        public override void ReadXml(System.Xml.XmlReader reader)
        {
            var xmlReader = new LTXmlReaderHelper(reader);

            xmlReader.ReadElements(base.ReadXml);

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

        public T DefaultValue
        {
            get { return m_defaultValue; }
            set { m_defaultValue = value; }
        }

        public Int32 NonDefaultCount
        {
            get
            {
                Int32 count = 0;
                for (Int32 n = 0; n < Count; n++)
                {
                    if (!ReferenceEquals(this[n], this.DefaultValue))
                    {
                        count++;
                    }
                }

                return count;
            }
        }


        public IEnumerable<KeyValuePair<int, T>> NonDefaultValues
        {
            get
            {
                var values = new List<KeyValuePair<int, T>>();
                for (Int32 n = 0; n < Count; n++)
                {
                    if (!ReferenceEquals(this[n], this.DefaultValue))
                    {
                        values.Add(new KeyValuePair<int, T>(n, this[n]));
                    }
                }

                return values;
            }
        }
    }
}
