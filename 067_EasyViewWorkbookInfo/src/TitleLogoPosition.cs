/*
 * Enumerates where the title logo sits relative to the title; XML serialization writes each member
 * as its number string, "0" to "4".
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace EasyView.WorkbookInfo
{
    [DataContract]
    public enum TitleLogoPosition
    {
        [XmlEnum(Name = "0")]
        none = 0,
        [XmlEnum(Name = "1")]
        overTitle = 1,
        [XmlEnum(Name = "2")]
        underTitle = 2,
        [XmlEnum(Name = "3")]
        leftTitle = 3,
        [XmlEnum(Name = "4")]
        Center = 4,
    }
}
