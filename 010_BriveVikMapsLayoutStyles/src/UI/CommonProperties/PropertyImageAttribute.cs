/*
 * Gives a property the PropertiesResources.Image caption and Order 200, ahead of the image source
 * (210) and symbol size (220).
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyImageAttribute : LTPropertyAttribute
    {
        public PropertyImageAttribute()

            : base(PropertiesResources.Image)
        {
            Order = 200;
        }
    }
}
