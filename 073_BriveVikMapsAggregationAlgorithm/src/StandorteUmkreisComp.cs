/*
 * Orders entries by their start value m_dwFrom alone, ascending. m_dwTo is ignored, so entries
 * with the same start compare equal.
 */
using System.Collections.Generic;

namespace BriveVik.Maps.Aggregation.Algorithms
{
    class StandorteUmkreisComp : IComparer<StandortumkreiseErzeugen_Entry>
    {
        public int Compare(StandortumkreiseErzeugen_Entry x, StandortumkreiseErzeugen_Entry y)
        {
            if (x.m_dwFrom < y.m_dwFrom)
                return -1;
            return x.m_dwFrom == y.m_dwFrom ? 0 : 1;
        }
    }
}
