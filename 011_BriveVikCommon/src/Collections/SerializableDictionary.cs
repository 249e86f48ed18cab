/*
 * Serializes a string-keyed dictionary of IXmlSerializable values as a run of elements named
 * Entry_0, Entry_1 and so on, each holding a SerializableDictionaryEntry. WriteXml numbers the
 * entries without gaps, and ReadXml stops at the first missing number, so both methods depend on
 * this naming.
 */
using BriveVik.Common.Collections.PropertyBags;
using BriveVik.Common.Xml;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BriveVik.Common.Collections
{
    public class SerializableDictionary : Dictionary<String, IXmlSerializable>, IXmlSerializable
    {
        public SerializableDictionary()
        {
        }

        public SerializableDictionary(Int32 capacity) : base(capacity)
        {
        }

        /// <summary>
        /// This is a virtual hook for the entry object written for each pair. It passes
        /// IgnoreObjectCreationErrors on to every entry, so nested reads follow the same setting.
        /// </summary>
        protected virtual SerializableDictionaryEntry CreateDictionaryEntry(String key, IXmlSerializable value)
        {
            var ret = new SerializableDictionaryEntry(key, value)
            {
                IgnoreObjectCreationErrors = this.IgnoreObjectCreationErrors
            };

            return ret;
        }

        public Boolean IgnoreObjectCreationErrors { get; set; }

        #region IXmlSerializable Members

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public virtual void ReadXml(System.Xml.XmlReader reader)
        {
            var xmlReader = new LTXmlReaderHelper(reader);
            xmlReader.ReadElements(null);

            // Reading continues until the helper returns null for the next index. The dictionary
            // is not cleared first, so a key that is already present makes Add throw.
            for (Int32 n = 0; true; n++)
            {
                SerializableDictionaryEntry entry = (SerializableDictionaryEntry)xmlReader.Read("Entry_" + n, null);
                if (entry == null)
                {
                    break;
                }
                this.Add(entry.Key, entry.Value);
            }
        }

        public virtual void WriteXml(System.Xml.XmlWriter writer)
        {
            var xmlWriter = new LTXmlWriterHelper(writer);

            int n = 0;
            foreach (var pair in this)
            {
                // Skipped pairs do not use up an index. For example, keys "a", "" and "b" are
                // written as Entry_0 and Entry_1, keeping the sequence unbroken for the reader.
                if (String.IsNullOrEmpty(pair.Key) || pair.Value == null)
                {
                    continue;
                }

                var entry = CreateDictionaryEntry(pair.Key, pair.Value);
                xmlWriter.Write("Entry_" + n, entry);
                n++;
            }
        }
        #endregion
    }
}
