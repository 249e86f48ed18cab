/*
 * Calculates many masks in one call, each described by a MultiMaskSupportArgs item.
 */
using BriveVik.Geometry;
using BriveVik.Maps.Providers.Masks;
using System.Collections.Generic;


namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IMultiMaskSupport
    {
        #region Interface IMultiMaskSupport

        void CalcManyMasks(IEnumerable<MultiMaskSupportArgs> args);
        #endregion
    }
}
