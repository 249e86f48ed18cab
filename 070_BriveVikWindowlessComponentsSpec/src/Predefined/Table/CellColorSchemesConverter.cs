/*
 * Type converter that shows the two CellColorSchemes values, Uniform and Alternate, as localized
 * texts. The base pairs values and texts by position, so both arrays must keep the same order.
 */
using System.Windows.Forms.Design;
using BriveVik.Common;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;

namespace BriveVik.WindowlessComponents.Special.Predefined.Table
{
    public class CellColorSchemesConverter : KlartextTypeConverter
    {
        public CellColorSchemesConverter()
            : base(
            new object[] { CellColorSchemes.Uniform, CellColorSchemes.Alternate },
            new string[] { 
                BriveVik.WindowlessComponents.Special.Predefined.Table.Internal.Table_Internal_Resources.CellColorSchemes_Uniform, 
                BriveVik.WindowlessComponents.Special.Predefined.Table.Internal.Table_Internal_Resources.CellColorSchemes_Alternate
            })
        {
        }
    }
}
