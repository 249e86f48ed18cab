/*
 * Gives a property the PropertiesResources.Anfang caption and Order 431, between line caps (430)
 * and end cap (432).
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyLineStartCapAttribute : LTPropertyAttribute
    {
        public PropertyLineStartCapAttribute()
            : base(PropertiesResources.Anfang)
        {
            Order = 431;
        }
    }
}
