/*
 * Contract for objects that apply settings to a style set's generator defaults, given coordinates
 * per meter.
 */
using BriveVik.Maps.Layout.Styles;
using StyleSet = BriveVik.Maps.Layout.Styles.StyleSet;


namespace BriveVik.Maps.Providers.SHP.Layer.SpecialTextual.Legacy
{
	public interface ICanApplyToStyleGeneratorDefaults
	{
		void Apply(StyleSet.StyleGeneratorDefaults styleGeneratorDefaults, double coordinatesPerMeter);
	}
}
