using System.IO;

namespace BriveVik.Common.UIServices
{
    /// <summary>
    /// Arguments for a file chooser. Filename carries the proposed name in and the chosen name back
    /// out.
    /// </summary>
    public class FileChooserArgs
    {
        public FileChooserArgs(BriveVik.Common.UIElements.IWindow owner, FileChooserTypes fileChooserType, string filter, string filename=null, string initialDirectory=null)
        {
            this.Owner = owner;
            this.FileChooserType = fileChooserType;
            this.Filter = filter;
            this.Filename = filename;
            this.InitialDirectory = initialDirectory;
            // An explicit initial directory always wins. Otherwise it comes from the proposed
            // filename, so "C:\data\a.xml" gives "C:\data".
            if (InitialDirectory == null && Filename != null)
                InitialDirectory = System.IO.Path.GetDirectoryName(Filename);
        }
        /// <summary>
        /// Owner, type and filter are fixed at construction. Only Filename can be changed by the
        /// chooser.
        /// </summary>
        public BriveVik.Common.UIElements.IWindow Owner { get; private set; }
        public FileChooserTypes FileChooserType { get; private set; }
        public string Filter { get; private set; }
        /// <summary>
        /// (in/out response value) Beim Aufruf ist dies der vorgeschlagene Dateiname, bei der Antwort der endgültige Name der Datei. 
        /// </summary>
        /// <remarks>
        /// Bei Hinzufügen von Dateien wird hier die Liste der Dateinamen zurückgegeben. Wenn Dateien remote ausgesucht wurden,
        /// kann hier eine URI erwartet werden
        /// </remarks>
        public string Filename { get; set; }
        /// <summary>
        /// Enthält den Namen des Pfades, in dem der Dateiauswahldialog zumindest beim 
        /// erstmaligen Anzeigen geöffnet werden soll.
        /// </summary>
        public string InitialDirectory { get; private set; }
    }   
}
