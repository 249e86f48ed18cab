using DX = BriveVik.Drawing;
using BriveVik.Common.TypeEditors;

namespace BriveVik.Common.Controls.DataGridView
{
  /// <summary>
  /// Eine Spalte, die dafür da ist, Farben einzugeben
  /// </summary>
  public class ColorColumn : TypeEditorColumn
  {
    /// <summary>
    /// Ctor
    /// </summary>
    public ColorColumn()
      : base(new ColorCell())
    {
      ValueType = typeof(DX.Color);
      // The same editor instance serves every cell of this column.
      SetEditorDirect(new ColorDropDownEditor());
      // New rows start with red.
      DefaultValue = DX.Color.Red;
    }
  }
}
