/*
 * Gives the halo colour Order 630. PropertyHaloOpacityOrder holds 631 for an opacity entry
 * directly after it, before halo width (640).
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyHaloColorAttribute : LTPropertyAttribute
    {
        public const int PropertyHaloOpacityOrder = 631;

        public PropertyHaloColorAttribute()
            : base(PropertiesResources.HaloColor)
        {
            Order = 630;
        }
    }
}
