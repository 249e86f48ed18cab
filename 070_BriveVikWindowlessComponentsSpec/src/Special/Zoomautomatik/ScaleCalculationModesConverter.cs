/*
 * Gives the two ScaleCalculationModes values German display texts, paired by position:
 * MeasurementTarget with the output text and Root with the sheet text.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.WindowlessComponents.Special.Special.Zoomautomatik
{
	/// <summary>
	/// Klartext für <see cref="ScaleCalculationModes"/>.
	/// </summary>
	public class ScaleCalculationModesConverter : KlartextTypeConverter
	{
		public ScaleCalculationModesConverter()
			: base(new object[] { ScaleCalculationModes.MeasurementTarget, ScaleCalculationModes.Root },
				new[] { "Bezogen auf die Ausgabe", "Bezogen auf das Blatt" })
		{
		}
	}
}
