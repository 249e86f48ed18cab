namespace BriveVik.Data.Special
{
    /// <summary>
    /// Eine Datentabelle, deren Zeilen jeweils auf einem Objekt beruhen.
    /// </summary>
    public interface IObjectBoundDataTable : IDataTable
    {
        /// <summary>
        /// Gibt das Objekt zurück, das der Datenzeile zugrunde liegt.
        /// </summary>
        object GetObjectForRow(int r);
    }
}
