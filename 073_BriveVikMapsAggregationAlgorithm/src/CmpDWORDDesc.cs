/*
 * Sorts uint values in descending order; for example, {3,7,5} becomes {7,5,3}.
 */
namespace BriveVik.Maps.Aggregation.Algorithms;

using System.Collections.Generic;

public class CmpDWORDDesc : IComparer<uint>
{
    public int Compare(uint x, uint y)
    {
        if (x < y)
            return 1;
        else if (x > y)
            return -1;
        else
            return 0;
    }
}
