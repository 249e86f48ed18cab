/*
 * Uses Order 610 for effect colour. The protected constructor lets subclasses such as the shadow
 * colour attribute change the caption while keeping 610.
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyEffectColorAttribute : LTPropertyAttribute
    {
        public PropertyEffectColorAttribute()
            : this(PropertiesResources.Farbe)
        {
        }

        protected PropertyEffectColorAttribute(string name)
            : base(name)
        {
            Order = 610;
        }
    }
}
