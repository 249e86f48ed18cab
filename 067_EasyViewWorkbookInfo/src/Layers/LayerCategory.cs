/*
 * Enumerates layer categories numbered from 1, so 0 names no member; StreetMap and Geographic are
 * XML-ignored aliases.
 */
using System.Web;
using System.Xml.Serialization;
namespace EasyView.WorkbookInfo.Layers
{
    public enum LayerCategory
    {
        Background = 1,
        Base = 2,
        Optional = 3,
        AreaShading = 4,
        MapLayer = 5,
        MapGrid = 6,
        ScaleBar = 7,
        [System.Xml.Serialization.XmlIgnore]
        StreetMap = Background,
        [System.Xml.Serialization.XmlIgnore]
        Geographic = Base,
    }
}
