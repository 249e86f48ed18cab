/*
 * Returns the default scale-dependent style of the implementing object.
 */
namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IHasDefaultScaleDependentStyle
    {
  		#region Interface IHasDefaultScaleDependentStyle

		IScaleDependentStyle GetDefaultScaleDependendStyle();
		#endregion
	}
}
