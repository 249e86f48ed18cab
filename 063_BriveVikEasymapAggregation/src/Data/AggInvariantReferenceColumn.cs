using BriveVik.Data.Common;

namespace BriveVik.Easymap.Aggregation.Data
{
    /// <summary>
    /// Spalte für die Bezugsdaten zu einer Aggregationsstruktur.
    /// </summary>
    public class AggInvariantReferenceColumn: Column
    {
        #region Constructors

        /// <summary>
        /// Konstruktor ohne spezielle Bedeutung.
        /// </summary>
        public AggInvariantReferenceColumn()
        {
            // Both constructors set this, so it holds whichever constructor built the column.
            ConvertToDataType = true;
        }

        /// <summary>
        /// Erzeugt eine <see cref="AggInvariantReferenceColumn"/> als Kopie einer <see cref="Column"/>.
        /// </summary>
        /// <param name="innerColumn"><see cref="Column"/> zum Kopieren.</param>
        public AggInvariantReferenceColumn(Column innerColumn)
            : base(innerColumn)
        {
            // Set after the base copy, so it overrides any value copied from innerColumn.
            ConvertToDataType = true;
        }
        #endregion
    }
}
