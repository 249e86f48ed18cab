/*
 * A color drop-down editor whose only change is that ShowNoColor returns false instead of true.
 */
namespace BriveVik.Common.TypeEditors
{
    public class ColorDropDownNoTransparencyEditor : ColorDropDownEditor
    {
        protected override bool ShowNoColor { get { return false; } }

    }
}
