/*
 * Gives a property the PropertiesResources.FillStyle caption and Order 310, after the fill colour
 * (300) and its opacity slot (301).
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyFillStyleAttribute : LTPropertyAttribute
    {
        public PropertyFillStyleAttribute()
            : base(PropertiesResources.FillStyle)
        {
            Order = 310;
        }
    }
}
