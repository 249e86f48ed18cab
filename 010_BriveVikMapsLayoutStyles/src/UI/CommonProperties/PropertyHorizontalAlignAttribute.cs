/*
 * Gives a property the PropertiesResources.H_Align caption and Order 560, directly before vertical
 * alignment at 561.
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyHorizontalAlignAttribute : LTPropertyAttribute
    {
        public PropertyHorizontalAlignAttribute()
            : base(PropertiesResources.H_Align)
        {
            Order = 560;
        }
    }
}
