/*
 * Gives a property the PropertiesResources.Schriftart caption and Order 510, after the text
 * content (500) and before the font style (520).
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyFontAttribute : LTPropertyAttribute
    {
        public PropertyFontAttribute()
            : base(PropertiesResources.Schriftart)
        {
            Order = 510;
        }
    }
}
