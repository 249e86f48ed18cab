using System.Data.Common;

namespace BriveVik.Easymap.Controls.GridControl;
	/// <summary>
	/// Spalten-Handler für Farb-Textwerte. Verzichtet auf die Anzeige des Textt
	/// </summary>
	public class FarbColumnHandlerWithoutText : FarbColumnHandler
		{
		/// <summary>
		/// Initialisiert eine neue Instanz der <see cref="FarbColumnHandlerWithoutText"/>-Klasse.
		/// </summary>
		public FarbColumnHandlerWithoutText()
			{
			this.DrawAsText = false;
			}
		} // public class FarbColumnHandlerWithoutText
