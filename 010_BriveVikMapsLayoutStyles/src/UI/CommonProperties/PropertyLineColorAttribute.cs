/*
 * Order 400 starts the line group. The public one-argument constructor allows a different caption,
 * and PropertyLineOpacityOrder holds the slot 401.
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyLineColorAttribute : LTPropertyAttribute
    {
        public const int PropertyLineOpacityOrder = 401;

        public PropertyLineColorAttribute() : this(PropertiesResources.Linienfarbe)
        {

        }

        public PropertyLineColorAttribute(string alteredName) : base(alteredName)
        {
            Order = 400;
        }
    }
}
