/*
 * Gives a property the PropertiesResources.HintergrundVerwenden caption and Order 680, after the
 * halo attributes (630 to 640) and before the unit (900).
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyEnableTextBackgroundAttribute : LTPropertyAttribute
    {
        public PropertyEnableTextBackgroundAttribute()
            : base(PropertiesResources.HintergrundVerwenden)
        {
            Order = 680;
        }
    }
}
