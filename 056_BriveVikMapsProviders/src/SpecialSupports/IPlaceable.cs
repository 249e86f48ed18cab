/*
 * Movable objects report whether they may be moved and move by float offsets dx and dy. Containers
 * report their PlacementOptions.
 */
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IPlaceable
    {
        #region Interface IPlaceable

        /// <summary>
        /// Bewegliches Element darf verschoeben werden
        /// </summary>
        bool AllowMove();

        void Move(float dx, float dy);
        #endregion
    }

    public interface IPlaceableContainer
    {
        #region Interface IPlaceableContainer

        PlacementOptions GetPlacementOptions();
        #endregion
    }
}
