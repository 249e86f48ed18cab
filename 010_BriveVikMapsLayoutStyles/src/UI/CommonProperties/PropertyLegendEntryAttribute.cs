/*
 * Gives a property the PropertiesResources.BezeichnungInDerLegende caption and Order 20. C# has no
 * octal literals, so 020 is plain decimal 20.
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyLegendEntryAttribute : LTPropertyAttribute
    {
        public PropertyLegendEntryAttribute() : base(PropertiesResources.BezeichnungInDerLegende)
        {
            Order = 020;
        }
    }
}
