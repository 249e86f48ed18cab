/*
 * Enumerates data info interaction modes; LinkList is an XML-ignored alias of Link.
 */
using System.Web;
namespace EasyView.WorkbookInfo.Layers
{
    public enum DataInfoMode
    {
        None,
        Click,
        MouseOver,
        Link,
        ClickHighlight,
        ReadOnly,
        [System.Xml.Serialization.XmlIgnore]
        LinkList = Link,
    }
}
