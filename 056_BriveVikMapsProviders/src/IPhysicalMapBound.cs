/*
 * Holds a settable physical map and raises PhysicalMapChanged, an ordinary EventHandler event.
 */
using System;


namespace BriveVik.Maps.Providers
{
    public interface IPhysicalMapBound
    {
        #region Interface IPhysicalMapBound

        IPhysicalMap PhysicalMap
        {
            get;
            set;
        }

        event EventHandler PhysicalMapChanged;
        #endregion
    }
}
