/*
 * Creates a ConvertedTextBoxColumn whose TypeConverter starts as the shared ReplaceSpaceConverter
 * instance.
 */
using System.Windows.Forms;

using BriveVik.Common.Logging;

namespace BriveVik.Common.Controls.DataGridView
{
    public class NonBreakTextColumn : ConvertedTextBoxColumn
    {
        public NonBreakTextColumn()
        {
            TypeConverter = ReplaceSpaceConverter.Instance;
        }

    }
}
