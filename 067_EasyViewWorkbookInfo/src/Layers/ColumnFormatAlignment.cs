/*
 * Enumerates column alignments; Automatic is the default that FilterInfo's constructor sets.
 */
using System.Web;

namespace EasyView.WorkbookInfo.Layers
{
    public enum ColumnFormatAlignment
    {
        Left,
        Center,
        Right,
        Automatic
    }
}
