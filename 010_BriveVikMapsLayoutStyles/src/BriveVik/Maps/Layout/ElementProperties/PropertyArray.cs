using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common.Collections;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;

namespace BriveVik.Maps.Layout.ElementProperties
{
    /// <summary>
    /// Array implementation of <see cref="IPropertyBag&lt;T&gt;"/> interface.
    /// </summary>
    /// <typeparam name="T">Some property wrapper class type (like PropertyPen)</typeparam>
    public class PropertyArray<T> : NotifyingCollection<T>, IPropertyBag<T>
                                        where T : class
    {
        private T m_defaultValue;

        /// <summary>
        /// Starts with no entries and a null default.
        /// </summary>
        public PropertyArray()
        {
            // nothing
        }

        /// <summary>
        /// Initialize with default value and size
        /// </summary>
        /// <param name="defaultValue">Default value</param>
        /// <param name="nDefaultSize">Default (and minimum) size</param>
        public PropertyArray(T defaultValue, int nDefaultSize)
        {
            // The default must be set first, because EnsureSize fills the new slots with it.
            this.DefaultValue = defaultValue;
            this.EnsureSize(nDefaultSize);
        }

        /// <summary>
        /// Value accessor
        /// </summary>
        /// <param name="n">Index</param>
        /// <returns>Value</returns>
        public T this[int n]
        {
            // Reading past the end returns the default and does not grow the array.
            get
            {
                // vergrößert nicht automatisch den Speicher (nur beim setzen)

                if (n >= this.Count)
                    return DefaultValue;

                return base[n];
            }

            set
            {
                // Writing the default past the end is a no-op, so the array never grows just to
                // store a default. Any other value written past the end grows the array first.
                if (value == DefaultValue && n >= Count)
                    return;

                if (n >= Count)
                    EnsureSize(n + 1);

                base[n] = value;
            }
        }

        /// <summary>
        /// Enlargest the memory to enclose at least a given size
        /// </summary>
        /// <param name="n"></param>
        public void EnsureSize(int n)
        {
            // speicher erweitern
            Capacity = Math.Max(Capacity, n);

            // auffüllen
            for (int ii = Count; ii < n; ii++)
                Add(DefaultValue);
        }

        #region IPropertyBag Members

        public T DefaultValue
        {
            get { return m_defaultValue; }
            set { m_defaultValue = value; }
        }

        /// <summary>
        /// Resets all array entries to the default value
        /// </summary>
        public void Reset()
        {
            // Keeps the length and overwrites every entry with the current default.
            for (int ii = 0; ii < Count; ii++)
                this[ii] = DefaultValue;
        }

        public void Reset(int n)
        {
            this[n] = DefaultValue;
        }

        /// <summary>
        /// Copies values from an IPropertyBag&lt;T&gt; instance
        /// </summary>
        /// <param name="pb">Some IPropertyBag&lt;T&gt; instance</param>
        public void Init(IPropertyBag<T> pb)
        {
            Reset();

            // ArrayPropertyBag
            int nMax = -1;
            foreach (KeyValuePair<int, T> p in pb.NonDefaultValues)
                nMax = Math.Max(nMax, p.Key);

            // The size this makes is one more than the largest key. For example, with keys 0 and 3
            // the size is 4. An empty source leaves the size at 0.
            this.EnsureSize(nMax + 1);

            foreach (KeyValuePair<int, T> p in pb.NonDefaultValues)
                this[p.Key] = p.Value;
        }

        public int NonDefaultCount
        {
            get
            {
                int k = 0;
                for (int ii = 0; ii < this.Count; ii++)
                    if (this[ii] != this.DefaultValue) k++;

                return k;
            }
        }

        public IEnumerable<KeyValuePair<int, T>> NonDefaultValues
        {
            get
            {
                List<KeyValuePair<int, T>> nl
                    = new List<KeyValuePair<int, T>>();

                for (int ii = 0; ii < this.Count; ii++)
                {
                    if (this[ii] != this.DefaultValue)
                        nl.Add(new KeyValuePair<int, T>(ii, this[ii]));
                }

                return nl;
            }
        }

        #endregion

        #region IXmlSerializable Members
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);

            // read collection content
            rh.ReadElements(base.ReadXml);

            // read default value
            var dv = (NotifyingCollection<T>)rh.Read("DefVal", null);
            // The default is written as a one-element collection, so element 0 is the default on
            // reading.
            DefaultValue = dv[0];
        }
        #endregion

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper wh = new LTXmlWriterHelper(writer);

            // The entries are written first, then the default under the name DefVal.
            wh.WriteBaseClass(base.WriteXml);

            // store default value
            var dv = new NotifyingCollection<T>();
            dv.Add(DefaultValue);
            wh.Write("DefVal", dv);
        }
    }
}
