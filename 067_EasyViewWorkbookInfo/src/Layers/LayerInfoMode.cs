using System.Web;
using System.Runtime.Serialization;

namespace EasyView.WorkbookInfo.Layers
{
    /// <summary>
    /// The values are implicit, so reordering the members changes their numbers. None, at 0, is the
    /// default.
    /// </summary>
    [DataContract]
    public enum LayerInfoMode
    {
        None,
        Areal,
        Symbol,
        ReadOnly,
        /// <summary>
        /// A district (Gliederung) layer: shown as an area layer.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        Gliederungsebene = Areal
    }
}
