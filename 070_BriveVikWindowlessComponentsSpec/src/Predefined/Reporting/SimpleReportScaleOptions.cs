using System.ComponentModel;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	/// <summary>
	/// Pages either share one scale or use the maximum scale.
	/// </summary>
	[TypeConverter(typeof(SimpleReportScaleOptionsConverter))]
	public enum SimpleReportScaleOptions
	{
		UseSameScale,
		UseMaxScale,
		// Other names the callers use for the values above.
		FixedScale = UseSameScale,
		AdjustablePageScale = UseMaxScale
	}
}
