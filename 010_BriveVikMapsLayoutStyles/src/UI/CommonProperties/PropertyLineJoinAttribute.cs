/*
 * Gives a property the PropertiesResources.LineJoin caption and Order 440, after all the cap
 * attributes (430 to 432).
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyLineJoinAttribute : LTPropertyAttribute
    {
        public PropertyLineJoinAttribute()
            : base(PropertiesResources.LineJoin)
        {
            Order = 440;
        }
    }
}
