/*
 * Gives a property the PropertiesResources.Schriftstil caption and Order 520, between font (510)
 * and font size (530).
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyFontStyleAttribute : LTPropertyAttribute
    {
        public PropertyFontStyleAttribute()
            : base(PropertiesResources.Schriftstil)
        {
            Order = 520;
        }
    }
}
