/*
 * Gives a property the PropertiesResources.Bezeichnung caption and Order 10, the lowest Order
 * among these attributes.
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyBezeichnungAttribute : LTPropertyAttribute
    {
        public PropertyBezeichnungAttribute()
            : base(PropertiesResources.Bezeichnung)
        {
            Order = 10;
        }
    }
}
