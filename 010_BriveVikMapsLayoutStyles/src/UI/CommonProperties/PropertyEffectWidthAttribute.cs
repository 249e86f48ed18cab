/*
 * Uses Order 620 for effect distance, with PropertiesResources.Abstand as the default caption.
 * Subclasses such as the shadow width attribute keep 620 with their own caption.
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyEffectWidthAttribute : LTPropertyAttribute
    {
        public PropertyEffectWidthAttribute()
            : this(PropertiesResources.Abstand)
        {
            
        }

        protected PropertyEffectWidthAttribute(string name)
            : base(name)
        {
            Order = 620;
        }
    }
}
