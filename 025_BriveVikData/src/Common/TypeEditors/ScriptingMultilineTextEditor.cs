/*
 * Type editor that runs Initializer.Initialize once from its static constructor and always asks
 * for a drop-down edit style.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using System.ComponentModel;

namespace BriveVik.Data.Common.TypeEditors
{
    public class ScriptingMultilineTextEditor : LTTypeEditor
    {
        static ScriptingMultilineTextEditor()
        {
            Initializer.Initialize();
        }

        public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return LTTypeEditorEditStyle.DropDown;
        }
    }
}
