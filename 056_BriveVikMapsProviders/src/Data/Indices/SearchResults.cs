/*
 * Holds the rectangle searched and the row indices found in it; only code in this assembly creates
 * it, and both values are read-only from outside.
 */
using System.Collections.Generic;
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.Data.Indices
{
    public class SearchResults
    {
        internal SearchResults(RectangleF searchRectangle, IEnumerable<int> rowIndices)
        {
            SearchRectangle = searchRectangle;
            RowIndices = rowIndices;
        }


        public RectangleF SearchRectangle { get; private set; }
        public IEnumerable<int> RowIndices { get; private set; }
    }
}
