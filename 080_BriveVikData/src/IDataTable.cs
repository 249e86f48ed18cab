using System;
using System.Data;
using System.Xml.Serialization;
using System.ComponentModel;

namespace BriveVik.Data
{
    /// <summary>
    /// Signature of the Changed event. IDataTableBasedDataTable refills itself whenever it fires.
    /// </summary>
    public delegate void AbstractDataTableChangedEventHandler(object sender, AbstractDataTableChangedEventArgs args);

    /// <summary>
    /// Definiert eine Datentabelle, die Datenzeilen enthält, die ihrerseits Werte enthalten, die über Features wie ConvertDBNull beeinflusst werden können.
    /// </summary>
    public interface IDataTable : IDisposable, IXmlSerializable, IListSource
    {
        /// <summary>
        /// Gibt die Spalten der Datentabelle wieder, die gelesen worden.
        /// </summary>
        DataColumnCollection Columns { get; }
        
        /// <summary>
        /// Gibt die Anzahl der Zeilen.
        /// </summary>
        int RowCount { get; }
        
        /// <summary>
        /// Bestimmt anhand der PrimaryKeys den HashCode. Sind keine PrimaryKeys definiert, wird die gesamte Datenzeile dazu verwendet.
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        int GetRowHash(int r);
        /// <summary>
        /// r is a row index in 0 .. RowCount-1, and c is an index into Columns.
        /// </summary>
        object this[int r, int c] { get; }
        /// <summary>
        /// Same access as above, with the column given by name.
        /// </summary>
        object this[int r, string c] { get; }

        string TableName { get; }
        /// <summary>
        /// Per the interface summary, this affects the values the indexers return.
        /// </summary>
        bool ConvertDBNull { get; set; }


        DataColumn[] PrimaryKey { get; }
        PropertyCollection ExtendedProperties { get; }
        /// <summary>
        /// Raised when the table content changes. Subscribers must unsubscribe before disposing.
        /// </summary>
        event AbstractDataTableChangedEventHandler Changed;
    }

}
