using System;
using System.Collections.Generic;
using BriveVik.Drawing;

namespace BriveVik.Common.Controls.DataGridView
{
  /// <summary>
  /// Vergleich für Brushvergleiche
  /// </summary>
  public class BrushCellComparer : System.Collections.IComparer
  {
    BrushColumn m_bc;

    /// <summary>
    /// Ctor
    /// </summary>
    /// <param name="bc"></param>
    public BrushCellComparer(BrushColumn bc)
    {
      // The column is kept so that comparisons can relate to the column whose cells are sorted.
      m_bc = bc;
    }

    #region IComparer Members

    /// <summary>
    /// not implemented
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public int Compare(object x, object y)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    #endregion
  }
}
