/*
 * Gives a property the PropertiesResources.Transparenz caption and Order 2001, directly after
 * colour (2000) and the highest Order shown.
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyOpacityAttribute : LTPropertyAttribute
    {
        public PropertyOpacityAttribute()
            : base(PropertiesResources.Transparenz)
        {
            Order = 2001;
        }
    }
}
