/*
 * Gives a property the PropertiesResources.Schriftfarbe caption and Order 540, after font size
 * (530) and before text anchor (550).
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyTextColorAttribute : LTPropertyAttribute
    {
        public PropertyTextColorAttribute()
            : base(PropertiesResources.Schriftfarbe)
        {
            Order = 540;
        }
    }
}
