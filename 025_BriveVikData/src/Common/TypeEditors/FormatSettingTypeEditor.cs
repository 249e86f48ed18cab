/*
 * Type editor that only adds a one-time static Initializer.Initialize call.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Design;

namespace BriveVik.Data.Common.TypeEditors
{
    public class FormatSettingTypeEditor : LTTypeEditor
    {
        static FormatSettingTypeEditor()
        {
            Initializer.Initialize();
        }
    }
}
