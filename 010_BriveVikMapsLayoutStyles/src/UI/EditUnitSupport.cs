/*
 * Rescales style values after a unit change by the factor that an IEditStyleUnitSupport service
 * proposes for the old and new unit. The service is fetched from the style's or the template's
 * services. Without the service, the style path uses a neutral factor and the template path scales
 * nothing.
 */
using System;
using System.Drawing.Design;
using BriveVik.Common;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.Logging;
using BriveVik.Maps.Layout.Styles.StyleSizeConversion;

namespace BriveVik.Maps.Layout.Styles.UI
{
	public static class EditUnitSupport
	{
		public static float GetScaleValuesFactor(Units unitFrom, Units unitTo, IServiceProvider serviceProvider, float defaultValue = 1f)
		{
			IEditStyleUnitSupport unitSupport = serviceProvider?.GetService<IEditStyleUnitSupport>();
			if (unitSupport == null)
			{
				return defaultValue;
			}
			float proposedScale = unitSupport.ProposeScaleForUnitChange(unitFrom, unitTo);
			return proposedScale;
		}

		public static void SetUnitAndScaleValues(IStyle style, Units unit)
		{
			Units oldUnit = style.Unit;
			style.SetUnit(unit);
			// The old unit is captured before SetUnit because the factor depends on both units. A
			// factor of exactly 1, as when no service answers, skips Scale.
			float scale = GetScaleValuesFactor(oldUnit, unit, style.ServiceProvider);

			if (scale != 1)
			{
				style.Scale(scale, scale);
			}
		}

		internal static void ScaleValuesAfterUnitChange(StyleSet.StyleTemplates.BaseStyleTemplate styleTemplate, Units oldUnit, Units newUnit)
		{
			if (styleTemplate?.GetService<IEditStyleUnitSupport>() is { } editSupport)
			{
				var factor = editSupport.ProposeScaleForUnitChange(oldUnit, newUnit);
				styleTemplate.Scale(factor, factor);
			}
		}
	}
}
