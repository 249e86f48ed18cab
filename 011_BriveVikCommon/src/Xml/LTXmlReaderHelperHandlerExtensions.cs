using System.Xml.Serialization;

namespace BriveVik.Common.Xml
{
    public static class LTXmlReaderHelperHandlerExtensions
    {
        /// <summary>
        /// Reads the element of that name into the given object (its ReadXml becomes the handler).
        /// </summary>
        public static void AddCustomHandler(this LTXmlReaderHelper helper, string name, IXmlSerializable obj)
        {
            helper.AddCustomHandler(name, obj.ReadXml);
        }
    }
}
