using System.Runtime.Serialization;

namespace EasyView.WorkbookInfo.Layers
{
    /// <summary>
    /// The values are implicit, so reordering the members changes their numbers. Default, at 0, is
    /// the default value.
    /// </summary>
    [DataContract]
    public enum SearchAction
    {
        Default,
        SimulateClick,
        None,
        /// <summary>
        /// The default action: the map pans to the first hit.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        PanToFirstSearchHit = Default
    }
}
