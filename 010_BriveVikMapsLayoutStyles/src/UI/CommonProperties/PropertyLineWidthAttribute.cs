/*
 * Gives a property the PropertiesResources.Linienbreite caption and Order 410, between line colour
 * (400) and dash style (420).
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyLineWidthAttribute : LTPropertyAttribute
    {
        public PropertyLineWidthAttribute()
            : base(PropertiesResources.Linienbreite)
        {
            Order = 410;
        }
    }
}
