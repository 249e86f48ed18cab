/*
 * Keeps the effect width's Order 620 but uses the PropertiesResources.Schattenabstand caption
 * instead of Abstand.
 */
namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyShadowWidthAttribute : PropertyEffectWidthAttribute
    {
      
        public PropertyShadowWidthAttribute()
            : base(PropertiesResources.Schattenabstand)
        {
            
        }
        
    }
}
