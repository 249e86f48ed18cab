/*
 * Marker attribute with no data, allowed at most once on a class.
 */
using System;

namespace BriveVik.Data.Common
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class PreventChangeSettingsAttribute : Attribute
    {
        public PreventChangeSettingsAttribute()
        {
        }
    }
}
