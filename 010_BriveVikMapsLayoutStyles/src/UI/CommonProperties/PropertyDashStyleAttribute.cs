/*
 * Gives a property the PropertiesResources.Strichlierung caption and Order 420, between line width
 * (410) and line caps (430).
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyDashStyleAttribute : LTPropertyAttribute
    {
        public PropertyDashStyleAttribute()
            : base(PropertiesResources.Strichlierung)
        {
            Order = 420;
        }
    }
}
