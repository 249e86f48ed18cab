/*
 * Exposes the data-provider types listed under the "BriveVik.Data.DataProviderCollection" Registry
 * section as a name-to-type dictionary, queried on every access.
 */
using System;
using System.Collections.Generic;
using BriveVik.Common.Registry;

namespace BriveVik.Data
{

    public class DataProviderCollection
    {

        // *********************
        // Class Members
        // *********************

        #region "Class Method"

        public static Dictionary<string, Type> ProviderCollection
        {
            get
            {
                return Registry.GetSectionTypeList("BriveVik.Data.DataProviderCollection");
            }
        }

        #endregion
    }

}
