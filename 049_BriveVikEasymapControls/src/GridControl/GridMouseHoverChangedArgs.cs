/*
 * Carries the grid row and column that the mouse hover moved from and to. RowChanged and
 * ColChanged compare the old and new values so a handler can tell which coordinate moved.
 */
using System;

namespace BriveVik.Easymap.Controls.GridControl
{
  public sealed class GridMouseHoverChangedArgs : EventArgs
  {
    public GridMouseHoverChangedArgs(int oldRow, int newRow, int oldCol, int newCol)
    {
      OldRow = oldRow;
      NewRow = newRow;

      OldCol = oldCol;
      NewCol = newCol;
    }


    public int NewRow { get; private set; }
    public int NewCol { get; private set; }

    public int OldRow { get; private set; }
    public int OldCol { get; private set; }

    public bool RowChanged
    {
      get { return OldRow != NewRow; }
    }

    public bool ColChanged
    {
      get { return OldCol != NewCol; }
    }
  }
}
