/*
 * Gives the fill colour a caption and Order 300. PropertyFillOpacityOrder holds 301, the slot
 * directly after it.
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyFillAttribute : LTPropertyAttribute
    {
        public const int PropertyFillOpacityOrder = 301;

        public PropertyFillAttribute()
            : base(PropertiesResources.Fuellfarbe)
        {
            Order = 300;
        }
    }
}
