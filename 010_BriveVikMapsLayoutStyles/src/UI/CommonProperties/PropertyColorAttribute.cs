/*
 * Gives a property the PropertiesResources.Farbe caption and Order 2000, just before the opacity
 * attribute at 2001.
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyColorAttribute : LTPropertyAttribute
    {
        public PropertyColorAttribute()
            : base(PropertiesResources.Farbe)
        {
            Order = 2000;
        }
    }
}
