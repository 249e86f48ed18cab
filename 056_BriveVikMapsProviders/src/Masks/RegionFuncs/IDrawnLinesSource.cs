/*
 * Returns the drawn lines for a filter rectangle.
 */
using BriveVik.Drawing;
using System.Collections.Generic;

namespace BriveVik.Maps.Providers.Masks.RegionFuncs
{
    public interface IDrawnLinesSource
    {
        #region Interface IDrawnLinesSource

        IEnumerable<DrawnLine> GetDrawnLines(RectangleF filter);

        #endregion
    }
}
