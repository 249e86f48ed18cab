/*
 * Enumerates where a legend is shown; LegendTab is 0 and therefore the default.
 */
using System.Web;
namespace EasyView.WorkbookInfo.Layers
{
    public enum LegendDisplayMode
    {
        LegendTab,
        RightTop,
        LeftTop,
        ContentTab,
    }
}
