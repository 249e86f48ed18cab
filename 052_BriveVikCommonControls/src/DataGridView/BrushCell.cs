using System.Windows.Forms;
using CT = System.ComponentModel;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Drawing;
using BriveVik.Common.Graphics;

namespace BriveVik.Common.Controls.DataGridView
{
  /// <summary>
  /// Eine Zelle für das Eingeben von Pinseln
  /// </summary>
  public class BrushCell : TypeEditorCell
  {
    /// <summary>
    /// Ctor
    /// </summary>
    public BrushCell()
    {
    }
  }
}
