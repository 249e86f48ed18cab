/*
 * Gives a property the PropertiesResources.Symbolgroesse caption and Order 220, after the image
 * (200) and image source (210).
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertySymbolSizeAttribute : LTPropertyAttribute
    {
        public PropertySymbolSizeAttribute()
            : base(PropertiesResources.Symbolgroesse)
        {
            Order = 220;
        }
    }
}
