/*
 * Tracks the assignment progress of one location through a list of customers.
 */
using System.Collections.Generic;

namespace BriveVik.Maps.Aggregation.Algorithms
{
    class _MaData
    {
        public _MaData()
        {
            nCurrInx = 0;
            kapazitaetVergeben = 0;
        }

        /// <summary>
        /// True while the cursor nCurrInx still points before the end of the customer list.
        /// </summary>
        public bool NochZuordnungenMoeglich()
        {
            return nCurrInx < kundenSortiertNachEntf.GetSize();
        }

        public int nCurrInx;
        public double kapazitaetVergeben;
        /// <summary>
        /// Not set in the constructor, so it stays 0 until a caller assigns it.
        /// </summary>
        public double kapazitaet;
        public List<_KundeMitDistanz> kundenSortiertNachEntf = new List<_KundeMitDistanz>();
    }
}
