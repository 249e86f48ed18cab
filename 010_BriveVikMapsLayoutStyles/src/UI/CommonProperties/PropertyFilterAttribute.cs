/*
 * Gives a property the PropertiesResources.Filter caption and Order 30, after the legend entry
 * (20) and before map visibility (100).
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyFilterAttribute : LTPropertyAttribute
    {
        public PropertyFilterAttribute()
            : base(PropertiesResources.Filter)
        {
            Order = 30;
        }
    }
}
