/*
 * Gives a property the PropertiesResources.Wortlaut caption and Order 500, which starts the text
 * group ahead of the font (510).
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    public class PropertyTextContentAttribute : LTPropertyAttribute
    {
        public PropertyTextContentAttribute()
            : base(PropertiesResources.Wortlaut)
        {
            Order = 500;
        }
    }
}
