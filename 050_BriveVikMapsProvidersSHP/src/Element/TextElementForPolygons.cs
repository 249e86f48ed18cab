/*
 * Adds nothing to TextElement except a static constructor that registers this exact type with the
 * dynamic property provider, as every element class here does.
 */
using BriveVik.Maps.Providers.SHP.Element.Properties;
using BriveVik.Maps.Providers.SHP.Layer;

namespace BriveVik.Maps.Providers.SHP.Element
{
    public class TextElementForPolygons : TextElement
    {
        static TextElementForPolygons()
        {
            ShpElementDynamicPropertyDescriptionProvider.Register(typeof(TextElementForPolygons));
        }

        public TextElementForPolygons(TextLayer tl, FeatureID fid)
            : base(tl, fid)
        {
        }
    }
}
