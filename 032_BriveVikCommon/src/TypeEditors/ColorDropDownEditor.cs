/*
 * A color editor with a 32 by 16 preview size and an overridable ShowNoColor switch, which is true
 * by default.
 */
using BriveVik.Common.TypeEditors.Attributes;
using BriveVik.Drawing.Design;
using BriveVik.Drawing;
using System.ComponentModel.Design;

namespace BriveVik.Common.TypeEditors
{
    [PreferredDisplaySize(32, 16)]
    public class ColorDropDownEditor : ColorEditor
    {
        protected virtual bool ShowNoColor { get { return true; } }
    }
}
