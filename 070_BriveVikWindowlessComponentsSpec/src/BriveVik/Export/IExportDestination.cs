using System.IO;

namespace BriveVik.Export
{
    /// <summary>
    /// Das implentierende Element beschreibt eine Exportoperation,
    /// die von der aufrufenden Komponente ausgeführt werden kann
    /// </summary>
    public interface IExportDestination
    {
        /// <summary>
        /// Der Anzeigename des Exportziels. Wird für die Benutzeroberfläche in
        /// den Exportlisten benutzt.
        /// </summary>
        string Caption { get;  }

        /// <summary>
        /// Wird von dem aufrufenden Control benutzt, um ein Stream zu erzeugen, in
        /// den geschrieben werden kann.
        /// </summary>
        /// <param name="stm"></param>
        /// <returns></returns>
        bool WriteData(Stream stm);

        
    }
}
