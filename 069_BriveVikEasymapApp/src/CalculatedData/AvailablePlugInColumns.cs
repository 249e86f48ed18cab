/*
 * Exposes the plug-in column types listed in one registry section as a string-keyed dictionary of
 * types, querying the registry again on every property read.
 */
using System;
using System.Collections.Generic;
using BriveVik.Common.Registry;

namespace BriveVik.Easymap.App.CalculatedData
{
    public static class AvailablePlugInColumns
    {
        public static Dictionary<string, Type> Availables
        {
            get
            {
                return Registry.GetSectionTypeList("BriveVik.Easymap.CalculatedData.Columns", true);                
            }
        }
    }
}
