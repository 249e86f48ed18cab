/*
 * Lists the available diagram types from the registry section keyed by this class's full name,
 * reading them again on every access.
 */
using BriveVik.Common.Registry;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BriveVik.Maps.Analysis
{
    public class DiagramCollection
    {
        #region Availables

        public static Dictionary<string, Type> Availables
        {
            get
            {
                return Registry.GetSectionTypeList(typeof(DiagramCollection).FullName, true);
            }
        }

        #endregion
    }
}
