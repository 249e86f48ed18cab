/*
 * Keeps named IXmlSerializable objects in a SerializableDictionary alongside a typed PropertyBag,
 * and serializes both as one dictionary. Before writing, WriteXml stores the bag in the dictionary
 * under the key "PropertyStore.PropertyBag", or removes that key when the bag is empty. ReadXml
 * clears the dictionary, reads it, and then pulls the bag back out of that key. The reserved key
 * therefore stays in the dictionary after either call, and it shows up in Count, ContainsKey and
 * enumeration.
 */
using BriveVik.Common.Collections.PropertyBags;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BriveVik.Common.Collections
{
    public class PropertyStore : IXmlSerializable, IDisposable, IEnumerable<KeyValuePair<String, IXmlSerializable>>
    {
        public PropertyStore()
        {
            this.Dictionary = new SerializableDictionary();
            this.PropertyBag = new PropertyBag();
        }

        private SerializableDictionary Dictionary { get; set; }

        public PropertyBag PropertyBag { get; private set; }

        public IXmlSerializable this[String key]
        {
            get
            {
                if (this.Dictionary.ContainsKey(key))
                {
                    return this.Dictionary[key];
                }
                return null;
            }
            set
            {
                // A null or empty key is ignored on write, so this indexer never adds such a key.
                if (String.IsNullOrEmpty(key))
                {
                    return;
                }

                if (Dictionary.ContainsKey(key))
                {
                    // A null value removes an existing key. For a key not yet present, the null is
                    // added as an entry, which SerializableDictionary.WriteXml later skips.
                    if (value == null)
                    {
                        Dictionary.Remove(key);
                        return;
                    }
                    Dictionary[key] = value;
                }
                else
                {
                    Dictionary.Add(key, value);
                }
            }
        }

        public IXmlSerializable this[string key, IXmlSerializable _default]
        {
            get
            {
                IXmlSerializable value = this[key];
                // A missing key and a stored null both yield the caller's default. The setter
                // ignores the default argument.
                return value ?? _default;
            }
            set
            {
                this[key] = value;
            }
        }

        public String this[String key, String _default]
        {
            // The typed indexers forward to PropertyBag. Their values live apart from the object
            // entries and only reach the dictionary when WriteXml stores the bag.
            get { return this.PropertyBag[key, _default]; }
            set { this.PropertyBag[key, _default] = value; }
        }

        public Int32 this[String key, Int32 _default]
        {
            get { return this.PropertyBag[key, _default]; }
            set { this.PropertyBag[key, _default] = value; }
        }

        public Boolean this[String key, Boolean _default]
        {
            get { return this.PropertyBag[key, _default]; }
            set { this.PropertyBag[key, _default] = value; }
        }

        public Double this[String key, Double _default]
        {
            get { return this.PropertyBag[key, _default]; }
            set { this.PropertyBag[key, _default] = value; }
        }

        public Single this[String key, Single _default]
        {
            get { return this.PropertyBag[key, _default]; }
            set { this.PropertyBag[key, _default] = value; }
        }

        public DateTime this[String key, DateTime _default]
        {
            get { return this.PropertyBag[key, _default]; }
            set { this.PropertyBag[key, _default] = value; }
        }

        public Boolean IgnoreObjectCreationErrors
        {
            get { return Dictionary.IgnoreObjectCreationErrors; }
            set { Dictionary.IgnoreObjectCreationErrors = value; }
        }

        public Int32 Count
        {
            get { return Dictionary.Count; }
        }

        public Boolean ContainsKey(String key)
        {
            return Dictionary.ContainsKey(key);
        }

        public void Remove(String key)
        {
            // Only the typed PropertyBag is affected. Object entries added through the string
            // indexer stay in the dictionary.
            this.PropertyBag.Remove(key);
        }

        public IEnumerator<KeyValuePair<string, IXmlSerializable>> GetEnumerator()
        {
            return Dictionary.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<KeyValuePair<string, IXmlSerializable>>)this).GetEnumerator();
        }

        #region IXmlSerializable Members

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public virtual void ReadXml(System.Xml.XmlReader reader)
        {
            Dictionary.Clear();
            Dictionary.ReadXml(reader);

            // The reserved entry is cast to PropertyBag. When that entry is absent, the current
            // PropertyBag is kept as it was rather than emptied.
            PropertyBag bag = (PropertyBag)this["PropertyStore.PropertyBag"];
            if (bag != null)
            {
                this.PropertyBag = bag;
            }
        }

        public virtual void WriteXml(System.Xml.XmlWriter writer)
        {
            // Storing the bag as an ordinary entry lets Dictionary.WriteXml emit it with the other
            // objects. An empty bag is removed instead, so no empty entry is written.
            if (this.PropertyBag.Count > 0)
            {
                this["PropertyStore.PropertyBag"] = this.PropertyBag;
            }
            else
            {
                this["PropertyStore.PropertyBag"] = null;
            }

            Dictionary.WriteXml(writer);
        }

        public virtual void Dispose()
        {
            // Both containers are emptied but not replaced, so the store can still be used
            // afterwards.
            Dictionary.Clear();
            this.PropertyBag.Clear();
        }
        #endregion
    }
}
