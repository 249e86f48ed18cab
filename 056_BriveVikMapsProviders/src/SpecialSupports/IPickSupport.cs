/*
 * Returns the layer elements picked with the given PickArgs.
 */
using BriveVik.Drawing;


namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IPickSupport
    {
        #region Interface IPickSupport

        ILayerElements Pick(PickArgs pickArgs);
        #endregion
    }
}
