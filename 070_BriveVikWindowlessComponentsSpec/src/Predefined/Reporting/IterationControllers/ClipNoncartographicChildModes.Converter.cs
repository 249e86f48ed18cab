using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;
using BriveVik.WindowlessComponents.Special.Properties;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers
{
	/// <summary>
	/// Ein <see cref="global::BriveVik.Common.TypeConverter.KlartextTypeConverter"/> zur Konversion in und aus XML-konforme Repräsentation und 
	/// Klartext von <see cref="ClipNoncartographicChildModesEx"/>.
	/// </summary>
	public class ClipNoncartographicChildModesExConverter : GeographicArea.ClipNoncartographicChildModesConverter
	{
		/// <summary>
		/// Erstellt einen neuen <c>ClipNoncartographicChildModesEx-TypeConverter</c> mit den entsprechenden erlaubten Werten.
		/// </summary>
		public ClipNoncartographicChildModesExConverter()
		{
			// Extends the inherited value list by one entry, so the inherited values are shown
			// together with the option to follow the map's setting.
			AppendValue(ClipNoncartographicChildModesEx.Inherit, Resources.WieKarte);
		}
	}
}
