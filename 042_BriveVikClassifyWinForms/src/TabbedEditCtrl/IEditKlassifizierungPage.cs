using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;

namespace BriveVik.Classify.WinForms.TabbedEditCtrl
{
	/// <summary>
	/// Shared contract for the pages of the tabbed classification editor.
	/// </summary>
	internal interface IEditKlassifizierungPage
	{
		Klassifizierung Klassifizierung { get; set; }
		IEnumerable Daten{ get; set; }
		TypeConverter DatenConverter { get; set; }
		/// <summary>
		/// ob harte Formatieren mit den Zielbereich mitbenutzt werden
		/// zB soll die Liste, die FormattedValues anzeigt true setzten.
		/// Edit-Ctrls mit Datenquellen false
		/// 
		/// </summary>
		bool EditFormattedValues { get; set; }
	}
}
