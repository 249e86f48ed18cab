using System;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace BriveVik.Common.Serialization
{
    public class SerializationHelper
    {
        /// <summary>
        /// Kills the complicated way how XmlSerializer works on interfaces. See IXmlSerializable 
        /// of a "good" description. As far as I can tell IXmlSerializable was created so that massive 
        /// generic programming is possible serializing root XmlNodes instead of attributes which was 
        /// probably impossible before.
        /// </summary>
        public static object ReadObject(XmlReader reader, Type oType)
        {
            // Type.GetType needs an assembly-qualified name for types outside the calling assembly
            // or mscorlib. A missing attribute gives null, which throws here.
            string sType = reader.GetAttribute("Type");
            Type type = Type.GetType(sType);
            // Returns null for unknown, incompatible or non-IXmlSerializable types. The type also
            // needs a public parameterless constructor for CreateInstance below.
            if (type == null || !oType.IsAssignableFrom(type) || !typeof(IXmlSerializable).IsAssignableFrom(type))
                return null;
            object oInstance = Activator.CreateInstance(type);
            if (oInstance is IXmlSerializable && oType.IsInstanceOfType(oInstance))
            {
                ((IXmlSerializable)oInstance).ReadXml(reader);
                return oInstance;
            }
            else return null;
        }
    }
}
