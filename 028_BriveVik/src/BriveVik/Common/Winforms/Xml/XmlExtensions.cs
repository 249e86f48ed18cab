using BriveVik.Common.Xml;
using System.Xml.Serialization;
using System.Xml;
using Microsoft.Win32;

namespace BriveVik.Common.Winforms.Xml
{
    public static class XmlExtensions
    {
        /// <summary>
        /// Deserialized ein <see cref="IXmlSerializable"/> aus dem Registry.
        /// Annahme: Es handelt sich um ein selbstreferentielles Objekt, 
        /// kann also im gleichen Kontext instantiiert werden.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="valueName"></param>
        /// <returns></returns>
        public static IXmlSerializable DeserializeFromRegistry(RegistryKey key, string valueName, IXmlSerializable _default)
        {
            if (key == null)
                return _default;
            string s = (string)key.GetValue(valueName);
            if (string.IsNullOrEmpty(s))
                return _default;
            return LTXmlReaderHelper.DeserializeSerializableObject(s);
        }
    }
}
