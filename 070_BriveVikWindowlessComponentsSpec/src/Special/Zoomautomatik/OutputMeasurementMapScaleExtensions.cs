using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.WindowlessComponents.Special.Special.Zoomautomatik
{
	public static class OutputMeasurementMapScaleExtensions
	{
		/// <summary>
		/// The scale factor (1 / scale denominator) of the map an object belongs to; 0 when the
		/// object is not on a map.
		/// </summary>
		public static double GetScaleForVisibilityIntervalCheck(this IMapScaleObject mapScaleObject)
		{
			GeographicArea ga = mapScaleObject as GeographicArea ?? (mapScaleObject as WindowlessComponent)?.FindTypedParent<GeographicArea>();
			return ga == null ? 0 : ga.GetScaleForVisibilityIntervalCheck();
		}

		/// <summary>
		/// The component itself or its nearest parent that controls the automatic zoom (e.g. the
		/// paper); null when there is none.
		/// </summary>
		public static IZoomautomaticController GetZoomautomaticController(this WindowlessComponent wc)
		{
			return wc.FindTypedParent<IZoomautomaticController>();
		}
	}
}
