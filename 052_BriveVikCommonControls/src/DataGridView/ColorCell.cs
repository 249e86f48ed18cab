using System.Windows.Forms;
using BriveVik.Common.Controls.Design;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.Controls.Dialogs;

namespace BriveVik.Common.Controls.DataGridView
{
  /// <summary>
  /// Diese Zelle fordert nicht nur Zahlen, sondern Farben und bietet ein Control zum Bearbeiten der Farbe mit der F4 Taste an
  /// </summary>
  public class ColorCell : TypeEditorCell
  {
    /// <summary>
    /// Ctor
    /// </summary>
    public ColorCell()
    {    }
  }
}
