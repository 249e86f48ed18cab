/*
 * Bar type editor that behaves like its base but also requests additional text output.
 */
using BriveVik.Common.Controls.TypeEditors.Attributes;
namespace BriveVik.Easymap.Controls.WindowlessComponents.TableElementInternals
{
    [NoBorderPaintRequired]
    [AdditionalTextOutputRequired]
    public class BalkenWithDataTypeEditor : BalkenTypeEditor
    {
    }
}
