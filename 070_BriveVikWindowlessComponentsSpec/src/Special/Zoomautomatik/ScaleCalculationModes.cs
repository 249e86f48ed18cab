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
		Root
	}
}
