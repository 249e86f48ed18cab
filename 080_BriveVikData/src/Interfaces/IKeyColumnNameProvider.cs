namespace BriveVik.Data.Interfaces
{
    /// <summary>
    /// Diese Schnittstelle bereichert IResultTableProvider um die Fähigkeit, auch die Spalte zu kennen, die von der Tabelle als Schlüssel verwendet wird.
    /// </summary>
    public interface IKeyColumnNameProvider : IResultTableProvider
    {
        /// <summary>
        /// Gibt den Namen der Schlüsselspalte wieder.
        /// </summary>
        string KeyColumnName { get; }
    }
}
