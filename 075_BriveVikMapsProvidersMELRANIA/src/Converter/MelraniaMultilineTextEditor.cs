using System.ComponentModel;
using BriveVik.Drawing.Design;

namespace BriveVik.Maps.Providers.MELRANIA.Converter
{
    /// <summary>
    /// Marks a MELRANIA text property as multiline text (line breaks are stored as hashes, see
    /// MelraniaMultilineTextConverter). The editing itself is done by the Winforms editor that names
    /// this class as its base type editor.
    /// </summary>
    public class MelraniaMultilineTextEditor : LTTypeEditor
    {
        public MelraniaMultilineTextEditor()
        {
        }

        /// <summary>
        /// No preview is painted.
        /// </summary>
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }
    }
}
