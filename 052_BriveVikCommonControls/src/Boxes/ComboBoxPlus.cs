/*
 * A ComboBoxFlattable with no added members, inheriting its flat-border painting unchanged.
 */
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Boxes
{
    public class ComboBoxPlus : ComboBoxFlattable
    {
    }
}
