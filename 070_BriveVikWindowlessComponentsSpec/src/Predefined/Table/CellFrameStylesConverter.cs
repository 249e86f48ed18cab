/*
 * Type converter that shows the six CellFrameStyles values as localized texts in the dropdown, in
 * the order listed.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.WindowlessComponents.Special.Predefined.Table
{
    public class CellFrameStylesConverter : KlartextTypeConverter
    {
        /// <summary>
        /// The base pairs values[i] with texts[i]. A new style needs an entry at the same position
        /// in both arrays, or every later text would land on the wrong value.
        /// </summary>
        public CellFrameStylesConverter()
            : base(
            new object[] { 
                CellFrameStyles.DrawNoFrames, 
                CellFrameStyles.DrawAllFrames, 
                CellFrameStyles.VerticalLinesOnlyWithBoundary,
                CellFrameStyles.VerticalLinesOnly, 
                CellFrameStyles.HorizontalLinesOnlyWithBoundary,
                CellFrameStyles.HorizontalLinesOnly 
            },
            new string[] { 
                BriveVik.WindowlessComponents.Special.Predefined.Table.Internal.Table_Internal_Resources.CellFrameStyles_DrawNoFrames, 
                BriveVik.WindowlessComponents.Special.Predefined.Table.Internal.Table_Internal_Resources.CellFrameStyles_DrawAllFrames, 
                BriveVik.WindowlessComponents.Special.Predefined.Table.Internal.Table_Internal_Resources.CellFrameStyles_VerticalLinesOnlyWithBoundary,
                BriveVik.WindowlessComponents.Special.Predefined.Table.Internal.Table_Internal_Resources.CellFrameStyles_VerticalLinesOnly, 
                BriveVik.WindowlessComponents.Special.Predefined.Table.Internal.Table_Internal_Resources.CellFrameStyles_HorizontalLinesOnlyWithBoundary,
                BriveVik.WindowlessComponents.Special.Predefined.Table.Internal.Table_Internal_Resources.CellFrameStyles_HorizontalLinesOnly 
            })
        {
        }
    }
}
