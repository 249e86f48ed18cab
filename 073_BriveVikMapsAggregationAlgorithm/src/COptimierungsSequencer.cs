/*
 * Produces rounds of index pairs (i, j) with i − j equal to the current offset, for indices below
 * m_nDist. The offset grows from 1 until it reaches m_nDist, when IsFinished becomes true. No
 * index appears twice within one round, since i and j come from alternating blocks of width
 * offset. For m_nDist = 4, successive rounds are {(1,0),(3,2)}, {(2,1)}, {(2,0),(3,1)}, an empty
 * round, and then {(3,0)}.
 */
namespace BriveVik.Maps.Aggregation.Algorithms;

using System.Collections.Generic;

internal class COptimierungsSequencer
{
    protected int m_nDist;
    protected int m_nOffset;
    protected int m_nSequence;

    public COptimierungsSequencer(int ndist)
    {
        this.m_nDist = ndist;
        this.m_nSequence = 0;
        this.m_nOffset = 1;
    }

    public bool IsFinished()
    {
        return (this.m_nOffset >= this.m_nDist);
    }

    public void GetNextArray(List<CIntPair> arr)
    {
        arr.RemoveAll();
        if (this.m_nOffset >= this.m_nDist)
        {
            return;
        }

        arr.SetSize(0, this.m_nDist / 2);
        // The second sequence starts one block later, so together the two sequences cover every
        // pair at this offset.
        var i = this.m_nOffset * (1 + this.m_nSequence);
        var j = i - this.m_nOffset;
        while (i < this.m_nDist)
        {
            for (var k = 0; (k < this.m_nOffset) && (i < this.m_nDist); k++)
            {
                arr.Add(new CIntPair(i, j));
                i++;
                j++;
            }

            // Skips the block that served as the j side of the pairs just added.
            i += this.m_nOffset;
            j += this.m_nOffset;
        }

        // Once the offset exceeds half of m_nDist, the second sequence would start at 2 × offset ≥
        // m_nDist and produce nothing. The offset then advances directly.
        if (this.m_nOffset > (this.m_nDist / 2))
        {
            this.m_nOffset++;
        }
        else
        {
            this.m_nSequence++;
            if (this.m_nSequence > 1)
            {
                this.m_nSequence = 0;
                this.m_nOffset++;
            }
        }
    }
}
