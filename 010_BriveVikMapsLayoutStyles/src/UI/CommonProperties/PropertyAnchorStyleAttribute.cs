/*
 * Property grid attribute with the PropertiesResources.TextAnchor caption and Order 550, between
 * text colour (540) and horizontal alignment (560).
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyAnchorStyleAttribute : LTPropertyAttribute
    {
        public PropertyAnchorStyleAttribute()
            : base(PropertiesResources.TextAnchor)
        {
            Order = 550;
        }
    }
}
