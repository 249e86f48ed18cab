/*
 * Enumerates filter action modes; FilterInfo declares Expert as its serialization default.
 */
using System.Web;
namespace EasyView.WorkbookInfo.Layers
{
    public enum FilterActionMode
    {
        Expert,
        Simple,
        SimpleForced,
        None,
        ReadOnly
    }
}
