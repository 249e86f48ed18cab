using System;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.WindowlessComponents.Special.Special.Skalierung
{
	public static class VisibilityControllerExtensions
	{
		/// <summary>
		/// Takes the scale range of a logical layer whose style is scale dependent into a scale
		/// visibility controller: SetNew replaces the controller's range, Intersection narrows it.
		/// Other controllers and layers without a scale range are left unchanged.
		/// </summary>
		public static void CopyFromScaleDependentStyles(this ICustomVisibilityController controller, ILogicalLayer layer, VisibilityControllerScaleOps op)
		{
			DefaultScaleVisibilityController svc = controller as DefaultScaleVisibilityController;
			IScaleDependentStyle style = layer as IScaleDependentStyle;
			if (svc == null || style == null)
				return;

			int min = style.ScaleDenominatorMin;
			int max = style.ScaleDenominatorMax;
			if (op == VisibilityControllerScaleOps.Intersection)
			{
				min = Math.Max(min, svc.ScaleDenominatorMin);
				max = Math.Min(max, svc.ScaleDenominatorMax);
			}
			svc.ScaleDenominatorMin = min;
			svc.ScaleDenominatorMax = max;
		}
	}
}
