using System.Web;
using System.Runtime.Serialization;

namespace EasyView.WorkbookInfo.Layers
{
    /// <summary>
    /// The values are implicit, so reordering the members changes their numbers. None, at 0, is the
    /// default.
    /// </summary>
    [DataContract]
    public enum SearchInfoMode
    {
        None,
        Area,
        Analysis,
        ColumnValue,
        FullOptions,
        /// <summary>
        /// Search in the geographic areas of the layer.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        Geographic = Area
    }
}
