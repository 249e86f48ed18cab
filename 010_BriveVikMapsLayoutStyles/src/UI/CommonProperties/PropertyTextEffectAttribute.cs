/*
 * Gives a property the PropertiesResources.Texteffekt caption and Order 600, directly before
 * effect colour (610) and effect width (620).
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyTextEffectAttribute : LTPropertyAttribute
    {
        public PropertyTextEffectAttribute()
            : base(PropertiesResources.Texteffekt)
        {
            Order = 600;
        }
    }
}
