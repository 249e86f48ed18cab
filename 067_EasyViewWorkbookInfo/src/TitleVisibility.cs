/*
 * Enumerates which parts of the title are shown. Members serialize to XML as "0" to "3", and
 * Hidden is an ignored alias of None.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace EasyView.WorkbookInfo
{
    [DataContract]
    public enum TitleVisibility
    {
        [XmlEnum(Name = "0")]
        None = 0,
        [XmlEnum(Name = "1")]
        TextOnly = 1,
        [XmlEnum(Name = "2")]
        LogoOnly = 2,
        [XmlEnum(Name = "3")]
        TextAndLogo = 3,
        [XmlIgnore]
        Hidden = None,
    }
}
