/*
 * Tells whether a value holds real data.
 */
namespace BriveVik.Maps.Aggregation.Algorithms
{
    class _FilterHelper
    {
        /// <summary>
        /// Returns false for null and for DBNull; every other value gives true.
        /// </summary>
        public static bool IsNotNullOrDbNull(object obj)
        {
            return (obj != null && obj.GetType() != typeof(System.DBNull));
        }
    }
}
