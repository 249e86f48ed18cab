/*
 * Enumerates where an export control can be placed; XML serialization writes each member as its
 * number string.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace EasyView.WorkbookInfo
{
    [DataContract]
    public enum ExportPosition
    {
        [XmlEnum(Name = "0")]
        None = 0,
        [XmlEnum(Name = "1")]
        NearSearch = 1,
        [XmlEnum(Name = "2")]
        HamburgerMenu = 2,
    }
}
