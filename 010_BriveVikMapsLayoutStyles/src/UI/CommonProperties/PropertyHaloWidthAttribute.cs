/*
 * Gives a property the PropertiesResources.HaloDistance caption and Order 640, after the halo
 * colour (630) and its opacity slot (631).
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyHaloWidthAttribute : LTPropertyAttribute
    {
        public PropertyHaloWidthAttribute()
            : base(PropertiesResources.HaloDistance)
        {
            Order = 640;
        }
    }
}
