using BriveVik.Common.TypeConverter;
using BriveVik.Maps.Providers.MELRANIA.PropertyPages.SurrogateMelraniaObjects;

namespace BriveVik.Maps.Providers.MELRANIA.Winforms.PropertyPageEditors.SurrogateMelraniaObjects
{
	/// <summary>
	/// Converter für Stringausrichtung
	/// </summary>
	public class StringAlignmentExtConverter : KlartextTypeConverter
	{
		#region Konstruktor

		/// <summary>
		/// Initialisiert eine neue Instanz der <see cref="StringAlignmentExtConverter"/> Klasse mit den entsprechenden Übersetzungen.
		/// </summary>
		public StringAlignmentExtConverter() : base(
			new object[]{StringAlignmentExt.Near, StringAlignmentExt.Center, StringAlignmentExt.Far, StringAlignmentExt.Undefined},
			new string[]{SurrogateMelraniaObjects_Resources.Linksbuendig, SurrogateMelraniaObjects_Resources.Zentriert, SurrogateMelraniaObjects_Resources.Rechtsbuendig, SurrogateMelraniaObjects_Resources.Geklammert_Unterschiedlich}
		)
		{
		}

		#endregion
	}
}
