/*
 * Gives a property the PropertiesResources.Ende caption and Order 432, after line caps (430) and
 * start cap (431).
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyLineEndCapAttribute : LTPropertyAttribute
    {
        public PropertyLineEndCapAttribute()
            : base(PropertiesResources.Ende)
        {
            Order = 432;
        }
    }
}
