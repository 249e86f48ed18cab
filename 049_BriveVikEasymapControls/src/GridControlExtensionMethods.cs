/*
 * Converts a column style's horizontal text alignment into the grid's alignment enum, which always
 * centers text vertically.
 */
using C1.Win.C1FlexGrid;
using BriveVik.Data.Common;

namespace BriveVik.Easymap.Controls
{
    public static class GridControlExtensionMethods
    {
        public static TextAlignEnum ToTextAlign(this Data.Common.Columns.ColumnStyle.TextAlignmentEnum ta)
        {
            switch(ta)
            {
                case Data.Common.Columns.ColumnStyle.TextAlignmentEnum.Right:
                    return TextAlignEnum.RightCenter;
                case Data.Common.Columns.ColumnStyle.TextAlignmentEnum.Center:
                    return TextAlignEnum.CenterCenter;
                // Left and any value not listed above fall back to LeftCenter, so new enum members
                // show left-aligned.
                default:
                    return TextAlignEnum.LeftCenter;
            }
        }
    }
}
