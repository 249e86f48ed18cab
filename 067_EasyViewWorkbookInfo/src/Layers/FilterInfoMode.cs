/*
 * Enumerates filter states (none, enabled or read-only); FilterInfo starts at None.
 */
using System.Web;

namespace EasyView.WorkbookInfo.Layers
{
    public enum FilterInfoMode
    {
        None,
        Enabled,
        ReadOnly
    }
}
