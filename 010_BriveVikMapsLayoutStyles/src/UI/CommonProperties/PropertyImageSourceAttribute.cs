/*
 * Gives a property the PropertiesResources.ImageSource caption and Order 210, between the image
 * (200) and symbol size (220).
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyImageSourceAttribute : LTPropertyAttribute
    {
        public PropertyImageSourceAttribute()
            : base(PropertiesResources.ImageSource)
        {
            Order = 210;
        }
    }
}
