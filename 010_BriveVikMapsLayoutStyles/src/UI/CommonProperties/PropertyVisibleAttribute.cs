/*
 * Gives a property the PropertiesResources.SichtbarInDerKarte caption and Order 100, before legend
 * visibility (110) and scale range (120).
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyVisibleAttribute : LTPropertyAttribute
    {
        public PropertyVisibleAttribute()
            : base(PropertiesResources.SichtbarInDerKarte)
        {
            Order = 100;
        }
    }
}
