/*
 * Stores directed neighbour pairs and answers lookups by source area. Pairs are appended unsorted.
 * The first read sorts the list by source only and marks it sorted. Later appends keep that flag
 * only while they arrive in non-decreasing source order. Each lookup binary-searches for any entry
 * with the source, then widens the match to the full run of equal sources. It checks or collects
 * the targets in that run.
 */
namespace BriveVik.Maps.Aggregation.Algorithms;

using System.Collections.Generic;

public class CNachbarschaftscache
{
    private List<CNachbarschaft> m_nachbarn;
    private bool m_bSorted;
    private readonly Cmp comparer = new();

    public CNachbarschaftscache()
    {
        this.Clear();
    }

    public void Clear()
    {
        this.m_nachbarn = [];
        this.m_bSorted = false;
    }

    public void AddNachbarschaft(uint dw1, uint dw2)
    {
        this.m_nachbarn.Add(new CNachbarschaft(dw1, dw2));
        var sz = this.m_nachbarn.Count;
        // The flag stays true only if the new entry's source is not smaller than the previous
        // one's. Because Clear sets it false, it can first become true only in PrepareRead.
        var bCompare = sz <= 1 || comparer.Compare(this.m_nachbarn[sz - 1 - 1], this.m_nachbarn[sz - 1]) <= 0;
        this.m_bSorted &= bCompare;
    }

    public bool IsNachbar(uint dw1, uint dw2)
    {
        // Sorting must come before the binary search, because BinarySearch on an unsorted list
        // gives unreliable results.
        this.PrepareRead();
        var start = GetFirstIndexOf(dw1);
        if (start < 0)
            return false;
        var endInclusive = GetLastIndexOf(dw1, start);
        for (; start <= endInclusive; start++)
            if (m_nachbarn[start].Nach == dw2)
                return true;
        return false;
    }

    public void GetNachbarn(uint dw, List<uint> nachbarn)
    {
        this.PrepareRead();
        var start = GetFirstIndexOf(dw);
        if (start < 0)
            return;
        var endInclusive = GetLastIndexOf(dw, start);
        for (; start <= endInclusive; start++)
            nachbarn.Add(m_nachbarn[start].Nach);
    }

    private void PrepareRead()
    {
        if (m_bSorted)
            return;
        m_nachbarn.Sort(comparer);
        m_bSorted = true;
    }

    private int GetFirstIndexOf(uint dw)
    {
        // The comparer ignores Nach, so the 0 in the probe does not matter. BinarySearch may land
        // anywhere inside a run of equal sources, which is why the loop then steps back to the
        // run's start. For sources [2,5,5,5,8] and dw 5, a hit at index 2 is walked back to index
        // 1.
        var i = this.m_nachbarn.BinarySearch(new CNachbarschaft(dw, 0), comparer);
        if (i < 0)
            return -1;
        for (; i > 0 && comparer.Compare(m_nachbarn[i], m_nachbarn[i - 1]) == 0; i--)
            ;
        return i;
    }

    private int GetLastIndexOf(uint dw, int dwFirstIndex = -1)
    {
        // A given start index is reused only when it is above 0; a start of 0 is recomputed, which
        // gives the same result. From the first index, the loop walks forward while the next entry
        // has the same source. In the [2,5,5,5,8] example this ends at index 3.
        var i = dwFirstIndex > 0 ? dwFirstIndex : GetFirstIndexOf(dw);
        if (i < 0)
            return -1;
        for (; i < m_nachbarn.Count - 1 && comparer.Compare(m_nachbarn[i], m_nachbarn[i + 1]) == 0; i++)
            ;
        return i;
    }

    /// <summary>
    /// Orders by source only. Entries with equal sources compare as equal whatever their targets,
    /// so duplicates and all targets of one source form a single run.
    /// </summary>
    private class Cmp : IComparer<CNachbarschaft>
    {
        public int Compare(CNachbarschaftscache.CNachbarschaft x, CNachbarschaftscache.CNachbarschaft y)
        {
            return x.Von < y.Von
                   ? -1
                   : x.Von > y.Von
                     ? 1
                     : 0;
        }
    }

    private class CNachbarschaft
    {
        public uint Von;
        public uint Nach;

        public CNachbarschaft(uint von, uint nach)
        {
            Von = von;
            Nach = nach;
        }

        public CNachbarschaft()
        {
            Von = uint.MaxValue;
            Nach = uint.MaxValue;
        }
    };
}
