/*
 * Gives a property the PropertiesResources.ScaleRange caption and Order 120, after visibility in
 * the map (100) and in the legend (110).
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyMassstabsbereichAttribute : LTPropertyAttribute
    {
        public PropertyMassstabsbereichAttribute()
            : base(PropertiesResources.ScaleRange)
        {
            Order = 120;
        }
    }
}
