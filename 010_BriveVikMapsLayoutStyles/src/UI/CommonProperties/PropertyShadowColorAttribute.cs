/*
 * Keeps the effect colour's Order 610 but uses the PropertiesResources.Schattenfarbe caption
 * instead of Farbe.
 */
namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyShadowColorAttribute : PropertyEffectColorAttribute
    {
        public PropertyShadowColorAttribute()
            : base(PropertiesResources.Schattenfarbe)
        {
       
        }
    }
}
