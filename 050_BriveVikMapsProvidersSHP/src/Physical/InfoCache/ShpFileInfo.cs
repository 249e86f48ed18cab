using System;
using System.Xml;

namespace BriveVik.Maps.Providers.SHP.Physical.InfoCache
{
	/// <summary>
	///		Die infos welche die Datei beschreiben
	/// </summary>
	public class ShpFileInfo
	{
		/// <summary>
		///     Der Dateinamen der Karte
		/// </summary>
		public string Filename;

		/// <summary>
		///     Der zu verwendende Schlüssel per Spaltenname
		/// </summary>
		public string KeyColumn;
		
		/// <summary>
		///     Dateigröße, wird für die Prüfung ggf benötigt.
		/// </summary>
		public long FileSize;

		/// <summary>
		///     Letzte Änderung, wird für die Prüfung ggf benötigt.
		/// </summary>
		public string ChangeTime;

		/// <summary>
		///     liest die Klasse aus dem angegebenen Reader
		/// </summary>
		/// <param name="rdr">Anzugebender XMLReader</param>
		public void ReadXml(XmlReader rdr)
		{
			// Missing attributes leave nulls; a missing FileSize becomes 0 through Convert.
			Filename = rdr.GetAttribute("Filename");
			KeyColumn = rdr.GetAttribute("KeyColumn");
			FileSize = Convert.ToInt64(rdr.GetAttribute("FileSize"));
			ChangeTime = rdr.GetAttribute("ChangeTime");
			// Moves past the empty Map element so the caller's loop finds the next sibling.
			rdr.Read();
		}

		/// <summary>
		///     Schreibt die Klasse in den angegebenen Writer
		/// </summary>
		/// <param name="wr">Anzugebender XMLWriter</param>
		public void WriteXml(XmlWriter wr)
		{
			wr.WriteStartElement("Map");
			wr.WriteAttributeString("Filename", Filename);
			wr.WriteAttributeString("KeyColumn", KeyColumn);
			// Written with the current culture, which has no effect on an integer without a sign.
			wr.WriteAttributeString("FileSize", FileSize.ToString());
			wr.WriteAttributeString("ChangeTime", ChangeTime);
			wr.WriteEndElement();
		}
	}
}
