using System.ComponentModel;

namespace BriveVik.WindowlessComponents.Special.Special.Zoomautomatik
{
	[TypeConverter(typeof(ScaleCalculationModesConverter))]
	public enum ScaleCalculationModes
	{
		/// <summary>
		/// The scale is computed from the measurement target or from the root.
		/// </summary>
		MeasurementTarget,
		Root,

		// Other names the callers use: the scale follows the output (automatic zoom) ...
		Display = MeasurementTarget,
		Automatic = MeasurementTarget,
		Optimized = MeasurementTarget,
		OutputMeasurement = MeasurementTarget,
		OutputMeasurementSettings = MeasurementTarget,
		DiagonalPivots = MeasurementTarget,
		ByZoomlevel = MeasurementTarget,
		// ... or is taken from the sheet.
		Paper = Root,
		Fixed = Root,
		Simple = Root,
		None = Root,
		Scale = Root,
		Custom = Root
	}
}
