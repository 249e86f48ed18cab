/*
 * Holds a list of XML-serializable items and writes and reads them as a sequence of child
 * elements, one element per item, using LTXmlWriterHelper and LTXmlReaderHelper. WriteXml numbers
 * the elements with a running index and leaves out components flagged Deleted unless
 * SerializeDeleted is set. ReadXml first clears the list, then adds back every read object that is
 * a T. Dispose disposes each item that implements IDisposable and then empties the list.
 */
using BriveVik.Common.Logging;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BriveVik.Common.Serialization
{
    public sealed class SerializableList<T> : List<T>, IXmlSerializable, IDisposable where T : IXmlSerializable
    {

        public SerializableList()
        {
        }

        public SerializableList(IEnumerable<T> collection)
            : base(collection)
        {
        }

        #region IXmlSerializable Members
        /// <summary>
        /// When false, items that are ILTComponent with Deleted set are not written.
        /// </summary>
        public bool SerializeDeleted { get; set; }

        public XmlSchema GetSchema()
        {

            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            var LTReader = new LTXmlReaderHelper(reader);

            // Existing items are dropped first, so reading replaces the contents rather than
            // appending to them.
            Clear();
            LTReader.AddCustomHandler("*", (rdr) =>
            {
                // The handler is registered under "*" and reads one serializable object each time
                // it is called; null results and objects of another type are dropped.
                IXmlSerializable readObject = LTReader.ReadSerializableObject();
                if (readObject is T && readObject != null)
                {
                    Add((T)(object)readObject);
                }
            });

            LTReader.ReadElements(null);
        }

        public void WriteXml(XmlWriter writer)
        {
            var LTWriter = new LTXmlWriterHelper(writer);

            // Index counts only the items actually written, so the names stay consecutive: with
            // three items where the middle one is deleted, the output is Item_0 and Item_1.
            int Index = 0;
            foreach (var item in this)
            {
                if (SerializeDeleted || !(item is ILTComponent) || !((ILTComponent) item).Deleted)
                {
                    LTWriter.Write("Item_" + Index, item);
                    ++Index;
                }
            }
        }

        #endregion
        #region IDisposable


        public void Dispose()
        {
            TraceHelper.TraceVerbose("SerializableList.Dispose()");
            foreach (T item in this)
            {
                object itemAsObject = item;

                if (itemAsObject is IDisposable)
                {
                    ((IDisposable)itemAsObject).Dispose();
                }
            }
            // Items are disposed before Clear, so the list keeps no references to disposed
            // objects.
            Clear();
        }

        #endregion
    }
}
