using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace EasyView.WorkbookInfo
{
    /// <summary>
    /// The XML names are numbers and 4 is not used. XML containing "4" cannot be mapped to any
    /// member.
    /// </summary>
    [DataContract]
    public enum InitialTab
    {
        [XmlEnum(Name = "0")]
        none = 0,
        [XmlEnum(Name = "1")]
        layers = 1,
        [XmlEnum(Name = "2")]
        legends = 2,
        [XmlEnum(Name = "3")]
        search = 3,
        [XmlEnum(Name = "5")]
        info = 5,
    }
}
