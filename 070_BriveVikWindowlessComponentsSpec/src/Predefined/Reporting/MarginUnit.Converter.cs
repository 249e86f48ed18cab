using BriveVik.Common.TypeConverter;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	/// <summary>
	/// Ein <see cref="KlartextTypeConverter"/> zur Konversion in und aus XML-konforme Repräsentation und 
	/// Klartext von <see cref="MarginUnit"/>.
	/// </summary>
	public class MarginUnitConverter : KlartextTypeConverter
	{
		/// <summary>
		/// Erstellt einen neuen <c>MarginUnitConverter</c>.
		/// </summary>
		public MarginUnitConverter() : base(
			new object[] { MarginUnit.MapKilometer, MarginUnit.MapPercent },
			new string[] { Reporting_Resources.Kilometer, Reporting_Resources.Prozent })
		{	}
	}
}
