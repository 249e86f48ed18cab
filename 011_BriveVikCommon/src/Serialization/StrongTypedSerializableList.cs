/*
 * Keeps a list of IXmlSerializable items of exactly type T and reads and writes it as XML, one
 * child element per item. ReadXml clears the list and creates a new T for every child element.
 * WriteXml writes each item as an Item element without a type attribute and skips components
 * marked deleted. Dispose disposes the items that implement IDisposable and empties the list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Collections;
using BriveVik.Common.Xml;
using System.Xml.Schema;


namespace BriveVik.Common.Serialization
{
    [OmitType()]
    public class StrongTypedSerializableList<T> : List<T>, IXmlSerializable, IDisposable where T : IXmlSerializable, new()
    {
        #region IXmlSerializable
        /// <summary>
        /// This method hides List.Add rather than overriding it, so the exact-type check applies
        /// only to calls made through this type. An instance of a subclass of T is rejected; null
        /// is allowed.
        /// </summary>
        public void Add(T item)
        {
            if (item != null && item.GetType() != typeof(T))
            {
                throw new ArgumentException("item must be of type T");
            }
            base.Add(item);
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            Clear();

            // The wildcard handler accepts any child element name, so elements not named Item are
            // read as T too.
            helper.AddCustomHandler("*", delegate (XmlReader rdr)
            {
                T obj = new T();
                obj.ReadXml(rdr);
                Add(obj);
            });


            helper.ReadElements();
        }

        public void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            LTXmlWriterHelper.WriteOptions options = new LTXmlWriterHelper.WriteOptions();
            // No type attribute is written because ReadXml always creates T itself.
            options.OmitTypeAttribute = true;
            foreach (T obj in this)
            {
                if (obj is ILTComponent
                    && ((ILTComponent)obj).Deleted)
                {
                    continue;
                }
                helper.Write("Item", obj,options);
            }
        }

        #endregion

        #region IDispoable
        public void Dispose()
        {
            foreach (object obj in this)
            {
                if (obj is IDisposable) ((IDisposable)obj).Dispose();
            }
            Clear();
        }
        #endregion
    }
}
