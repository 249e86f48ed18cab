/*
 * Property-grid category attributes. Each passes a resource key and a number to
 * CategoryResAttribute, so marking a property with one of them places it under the category that
 * key names.
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Editing
{
    internal class CategoryAllgemeinAttribute : CategoryResAttribute
    {
        public CategoryAllgemeinAttribute() : base("CatGeneral", 30)
        {
        }
    }

    class CategoryConditionsAttribute : CategoryResAttribute
    {
        public CategoryConditionsAttribute() : base("CatConditions", 20)
        {
        }
    }

    class CategoryLayoutJsonAttribute : CategoryResAttribute
    {
        public CategoryLayoutJsonAttribute() : base("CatJson", 11)
        {
        }
    }

    class CategoryLayoutAttribute : CategoryResAttribute
    {
        public CategoryLayoutAttribute() : base("CatDarstellung", 10)
        {
        }
    }
}
