/*
 * Pairs a customer index with its distance; vglSortMa orders these.
 */
namespace BriveVik.Maps.Aggregation.Algorithms
{
    class _KundeMitDistanz
    {
        public uint dwKunde;
        public double distanz;
    }
}
