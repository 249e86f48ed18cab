/*
 * A NotifyingDictionary mapping string keys to IXmlSerializable values.
 */
using System;
using System.Xml.Serialization;

namespace BriveVik.Common.Collections
{
    public class SerializableObjectDictionary : NotifyingDictionary<String, IXmlSerializable>
    {
    }
}
