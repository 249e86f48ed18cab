/*
 * Enumerates the tab that opens first. Each lowercase member carries its own XML name, and the
 * capitalized members below reuse those values.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace EasyView.WorkbookInfo
{
    /// <summary>
    /// The XML names are the numbers "0" to "5".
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
        [XmlEnum(Name = "4")]
        reports = 4,
        [XmlEnum(Name = "5")]
        info = 5,
        /// <summary>
        /// The aliases carry XmlIgnore and share a value with a lowercase member, so only the
        /// lowercase member's XML name is mapped; for example, Layer writes "1".
        /// </summary>
        [XmlIgnore]
        None = none,
        [XmlIgnore]
        Layer = layers,
        [XmlIgnore]
        Legend = legends,
        [XmlIgnore]
        Search = search,
        [XmlIgnore]
        Reports = reports,
    }
}
