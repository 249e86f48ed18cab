/*
 * Sorts customer indices by a comparison value measured against one fixed location.
 */
using System.Collections.Generic;

namespace BriveVik.Maps.Aggregation.Algorithms
{
    /// <summary>
    /// The control, the location index and the normalization factor are settable, so one comparer
    /// can be pointed at another location before the next sort.
    /// </summary>
    internal class VglKundeStandortDistanzExt: IComparer<uint> {
        public VglKundeStandortDistanzExt(CDmVgOptimierungControl pOptCtrl, uint dwStandort, double dDataNormFaktor)
        {
            OptimierungControl = pOptCtrl;
            StandortIndex = dwStandort;
            DataNormFaktor = dDataNormFaktor;
        }

        public CDmVgOptimierungControl OptimierungControl { get; set; }

        public uint StandortIndex { get; set; }

        public double DataNormFaktor { get; set; }

        float GetComparisonValue(uint kundeId)
        {
            return OptimierungControl.GetKundeStandortDistanzExtComparisonValue(kundeId, StandortIndex, DataNormFaktor);            
        }

        /// <summary>
        /// Each comparison asks the control for two fresh values; nothing is cached between calls.
        /// </summary>
        public int Compare(uint x, uint y)
        {
            var xValue = GetComparisonValue(x);
            var yValue = GetComparisonValue(y);

            return xValue.CompareTo(yValue);
        }
    }
}
