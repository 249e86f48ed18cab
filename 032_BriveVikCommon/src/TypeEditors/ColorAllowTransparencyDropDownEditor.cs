/*
 * A color drop-down editor that takes over all inherited behaviour unchanged, with ShowNoColor
 * still true.
 */
namespace BriveVik.Common.TypeEditors
{
    public class ColorAllowTransparencyDropDownEditor : ColorDropDownEditor
    {
    }
}
