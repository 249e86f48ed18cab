using System.Data;

namespace BriveVik.Data.Helper
{
    /// <summary>
    /// This static class provides an empty instance of a <see cref="System.Data.DataColumnCollection"/>.
    /// </summary>
    public static class EmptyDataColumnCollection
    {
        /// <summary>
        /// 
        /// </summary>
        static EmptyDataColumnCollection()
        {
            DataTable dt = new DataTable();
            // One shared collection; columns added to it would be seen by every user of Instance.
            Instance = dt.Columns;
        }

        /// <summary>
        /// Returns the DataColumnCollection.
        /// </summary>
        public static DataColumnCollection Instance;

        /// <summary>
        /// Returns a new DataColumnCollection.
        /// </summary>
        public static DataColumnCollection CreateNew()
        {
            // A new, independent collection on every call.
            DataTable dt = new DataTable();
            return dt.Columns;
        }
    }
}
