/*
 * Lets an object decide for itself whether it is picked, given CustomPickTestArgs.
 */
using BriveVik.Geometry;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface ICustomPickTest
    {
        #region Interface ICustomPickTest

        bool IsPicked(CustomPickTestArgs e);

        #endregion
    }
}
