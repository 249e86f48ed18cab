namespace BriveVik.Data.Interfaces
{
    /// <summary>
    /// Definiert eine Schnittstelle eines Objektes, das eine IDataTable über GetResultTable bereitstellt.
    /// </summary>
    public interface IResultTableProvider
    {
        /// <summary>
        /// Returns the table this object provides.
        /// </summary>
        IDataTable GetResultTable();
        /// <summary>
        /// Display text for the provided table.
        /// </summary>
        string Caption { get; }
    }
}
