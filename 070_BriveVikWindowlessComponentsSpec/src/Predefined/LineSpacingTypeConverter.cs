using BriveVik.Common.TypeConverter;

namespace BriveVik.WindowlessComponents.Special.Predefined
{
	/// <summary>Konvertiert für die Grids Linespacing von float in uns menschenlesbare Einträge</summary>
	public class LineSpacingTypeConverter : KlartextTypeConverter
	{
		/// <summary>Initializes a new instance of the <see cref="LineSpacingTypeConverter"/> class.</summary>
		public LineSpacingTypeConverter() : base( new[] { (object) 0f, 0.5f, 1f }, 
			new[] {
				global::BriveVik.WindowlessComponents.Special.Properties.Resources.Einfach, 
				global::BriveVik.WindowlessComponents.Special.Properties.Resources.Anderthalbfach, 
				global::BriveVik.WindowlessComponents.Special.Properties.Resources.Doppelt
			} )
		{ }
	}
}
