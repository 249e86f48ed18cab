/*
 * RegisterXmlSerializer lets an implementer register its XML serializers.
 */
using System.Xml.Serialization;

using BriveVik.Common.IO;

namespace BriveVik.Common.Xml
{
    public interface IXmlSerializerRegistry
    {
        void RegisterXmlSerializer();
    }
}
