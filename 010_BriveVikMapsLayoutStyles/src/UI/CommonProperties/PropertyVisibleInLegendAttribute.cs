/*
 * Gives a property the PropertiesResources.SichtbarInDerLegende caption and Order 110, between map
 * visibility (100) and scale range (120).
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyVisibleInLegendAttribute : LTPropertyAttribute
    {
        public PropertyVisibleInLegendAttribute()
            : base(PropertiesResources.SichtbarInDerLegende)
        {
            Order = 110;
        }
    }
}
