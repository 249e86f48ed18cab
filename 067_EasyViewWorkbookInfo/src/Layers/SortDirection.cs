/*
 * Enumerates sort orders; Ascending is 0, the value for any unset field.
 */
using System.Runtime.Serialization;

namespace EasyView.WorkbookInfo.Layers
{
    [DataContract]
    public enum SortDirection
    {
        Ascending,
        Descending
    }
}
