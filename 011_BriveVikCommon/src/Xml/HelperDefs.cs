/*
 * Reader/writer position states, AfterReadWriteElements as 0 and BeforeReadWriteElements as 1,
 * plus callbacks that take an XmlReader or an XmlWriter.
 */
using System.Xml;

using BriveVik.Common.Strings;
using BriveVik.Common.Xml;

namespace BriveVik.Common.Xml
{
    public enum ReaderWriterStates
    {
        AfterReadWriteElements,
        BeforeReadWriteElements
    }

    public delegate void XmlReaderDelegate(XmlReader reader);
    public delegate void XmlWriterDelegate(XmlWriter writer);
}
