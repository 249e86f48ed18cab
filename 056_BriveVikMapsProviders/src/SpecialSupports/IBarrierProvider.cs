/*
 * Supplies the border layers that act as barriers, together with a text description of them.
 */
using System.Collections.Generic;

namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IBarrierProvider
    {
        #region Interface IBarrierProvider

        IEnumerable<ILogicalBorderLayer> BarrierLayers
        {
            get;
        }
        string GetDescription();
        #endregion
    }
}
