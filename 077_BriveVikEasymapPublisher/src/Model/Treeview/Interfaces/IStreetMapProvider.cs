/*
 * Internal contract for a street map provider with a settable key and caption.
 */
using System;

namespace BriveVik.Easymap.Publisher.Model.Treeview.Interfaces
{
    interface IStreetMapProvider
    {
        #region Properties

        String Key { get; set; }
        String Caption { get; set; }

        #endregion Properties
    }
}
