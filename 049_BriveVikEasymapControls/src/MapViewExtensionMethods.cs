/*
 * Copies the host's selected objects that are of type T and not flagged Deleted into a new list,
 * in selection order; it returns an empty list when none match.
 */
using System.Collections.Generic;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Markieren;
using BriveVik.Geometry;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;

namespace BriveVik.Easymap.Controls
{
    public static class MapViewExtensionMethods
    {
        public static List<T> GetSelectedObjects<T>(
            this WindowlessHostControl whc
        ) where T : class
        {
            var results = new List<T>();
            foreach (var wc in whc.SelectedObjects)
            {
                if (wc is T && !wc.Deleted)
                    results.Add(wc as T);
            }
            return results;
        }
    }
}
