/*
 * A style's scale range, kept as settable int minimum and maximum scale denominators.
 */
namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IScaleDependentStyle
    {
        #region Interface IScaleDependentStyle

        int ScaleDenominatorMin
        {
            get;
            set;
        }

        int ScaleDenominatorMax
        {
            get;
            set;
        }
        #endregion
    }
}
