namespace BriveVik.GDI.EmfInspector
{
	using System;
	using System.IO;

	/// <summary>
	/// Im Falle eines Fehlers wird eine Instanz dieser Klasse bereitgestellt
	/// </summary>
	public class ErrorInfo
	{
		/// <summary>Ggf. aufgetretene Exception. Anzeige im WinForm-Fenster per IEmfDecoderCallback.OnError</summary>
		public Exception Error;
		/// <summary>
		/// Diverse Informationen, die man bei einem Fehler abrufen kann. Flags = emf-Header-Informationen, 
		/// DataSize= Größe der Record-Daten, Data= RecordDaten
		/// </summary>
		public int Flags;
		/// <summary>Diverse Informationen, die man bei einem Fehler abrufen kann. Flags = emf-Header-Informationen, DataSize= Größe der Record-Daten, Data= RecordDaten</summary>
		public int DataSize;
		/// <summary>Diverse Informationen, die man bei einem Fehler abrufen kann. Flags = emf-Header-Informationen, DataSize= Größe der Record-Daten, Data= RecordDaten</summary>
		public Stream Data;
	}
}
