/*
 * Gives a property the PropertiesResources.V_Align caption and Order 561, directly after
 * horizontal alignment at 560.
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyVerticalAlignAttribute : LTPropertyAttribute
    {
        public PropertyVerticalAlignAttribute()
            : base(PropertiesResources.V_Align)
        {
            Order = 561;
        }
    }
}
