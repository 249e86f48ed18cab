/*
 * Adds no members of its own; it behaves exactly as ComboBoxFlattable.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace BriveVik.Common.Controls.Boxes
{
    public class ComboBoxPlus : ComboBoxFlattable
    {

    }
}
