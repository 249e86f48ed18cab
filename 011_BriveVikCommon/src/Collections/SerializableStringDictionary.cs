/*
 * A NotifyingDictionary mapping string keys to string values.
 */
using System;
using System.Xml.Serialization;

namespace BriveVik.Common.Collections
{
    public class SerializableStringDictionary : NotifyingDictionary<String, String>
    {
    }
}
