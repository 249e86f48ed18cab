/*
 * Gives a property the PropertiesResources.LineCap caption and Order 430, directly before the
 * start cap (431) and end cap (432).
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyLineCapsAttribute : LTPropertyAttribute
    {
        public PropertyLineCapsAttribute()
            : base(PropertiesResources.LineCap)
        {
            Order = 430;
        }
    }
}
