using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace EasyView.WorkbookInfo
{
    /// <summary>
    /// Controls how the search is to work. <see cref="None"/> disables the search.
    /// </summary>
    [DataContract]
    public enum SearchMethodType
    {
        /// <summary>
        /// Empty search bar is displayed, no functionality.
        /// </summary>
        [XmlEnum(Name = "0")]
        None = 0,
        /// <summary>
        /// Easyview will search all searchable layers for matching features.
        /// </summary>
        [XmlEnum(Name = "1")]
        LayerSearch = 1,
        /// <summary>
        /// Easyview will search all search suggestions for matching features.
        /// </summary>
        [XmlEnum(Name = "2")]
        SuggestionSearch = 2
    }
}
