using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.WindowlessComponents.Special.Special.Zoomautomatik
{
	public static class OutputMeasurementMapScaleExtensions
	{
		/// <summary>
		/// The scale factor (1 / scale denominator) of the map an object belongs to; an object on
		/// no map (a Lupe, whose map is its master) gives its own scale; 0 when it has none.
		/// </summary>
		public static double GetScaleForVisibilityIntervalCheck(this IMapScaleObject mapScaleObject)
		{
			GeographicArea ga = mapScaleObject as GeographicArea ?? (mapScaleObject as WindowlessComponent)?.FindTypedParent<GeographicArea>();
			if (ga != null)
				return ga.GetScaleForVisibilityIntervalCheck();
			double denominator = mapScaleObject.GetMapScale();
			return denominator > 0 ? 1.0 / denominator : 0;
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
