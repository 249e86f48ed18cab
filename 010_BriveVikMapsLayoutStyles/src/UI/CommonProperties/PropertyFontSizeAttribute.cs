/*
 * Gives a property the PropertiesResources.Schriftgroesse caption and Order 530, between font
 * style (520) and text colour (540).
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyFontSizeAttribute : LTPropertyAttribute
    {
        public PropertyFontSizeAttribute()
            : base(PropertiesResources.Schriftgroesse)
        {
            Order = 530;
        }
    }
}
