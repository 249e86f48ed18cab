/*
 * Gives a property the PropertiesResources.Einheit caption and Order 900, below only colour (2000)
 * and opacity (2001).
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyUnitAttribute : LTPropertyAttribute
    {
        public PropertyUnitAttribute()
            : base(PropertiesResources.Einheit)
        {
            Order = 900;
        }
    }
}
