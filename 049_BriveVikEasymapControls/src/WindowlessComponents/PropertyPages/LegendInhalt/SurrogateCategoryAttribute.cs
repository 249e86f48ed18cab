/*
 * Declares category attributes for the legend content page. Each pairs a PropertyPages_Resources
 * caption with an integer from 8 down to 0, and no category here uses 2. Values come in pairs:
 * OptionaleSpalten and HistogrammBalken at 8, FilterZeilen and Achsenskalierung at 7, the two
 * Beschriftung categories at 6, and Beispielwerte and Farbverlauf at 0. Declaration order does not
 * follow the numbers.
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendInhalt
{
    internal class CategoryOptionaleSpalten : SurrogateCategoryAttribute
    {
        public CategoryOptionaleSpalten() : base(PropertyPages_Resources.OptionaleSpalten, 8) { }
    }

    /// <summary>
    /// Caption comes from the Balken resource.
    /// </summary>
    internal class CategoryHistogrammBalken : SurrogateCategoryAttribute
    {
        public CategoryHistogrammBalken() : base(PropertyPages_Resources.Balken, 8) { }
    }

    /// <summary>
    /// The class says Zeilen, but the caption comes from the FilterSpalten resource.
    /// </summary>
    internal class CategoryFilterZeilen : SurrogateCategoryAttribute
    {
        public CategoryFilterZeilen() : base(PropertyPages_Resources.FilterSpalten, 7) { }
    }

    internal class CategoryBeschriftungKlassengrenzen : SurrogateCategoryAttribute
    {
        public CategoryBeschriftungKlassengrenzen() : base(PropertyPages_Resources.BeschriftungDerKlassengrenzen, 6) { }
    }

    internal class CategoryBeschriftung : SurrogateCategoryAttribute
    {
        public CategoryBeschriftung() : base(PropertyPages_Resources.Beschriftung, 6) { }
    }

    /// <summary>
    /// Declared after the 6s but passes 7, the same value as CategoryFilterZeilen.
    /// </summary>
    internal class CategoryAchsenskalierung : SurrogateCategoryAttribute
    {
        public CategoryAchsenskalierung() : base(PropertyPages_Resources.Achsenskalierung, 7) { }
    }

    internal class CategoryMustertableau : SurrogateCategoryAttribute
    {
        public CategoryMustertableau() : base(PropertyPages_Resources.Mustertableau, 5) { }
    }

    internal class CategoryMusterfeld : SurrogateCategoryAttribute
    {
        public CategoryMusterfeld() : base(PropertyPages_Resources.Musterfeld, 4) { }
    }

    internal class CategoryDarstellung : SurrogateCategoryAttribute
    {
        public CategoryDarstellung() : base(PropertyPages_Resources.Darstellung, 3) { }
    }

    internal class CategorySymboldarstellung : SurrogateCategoryAttribute
    {
        public CategorySymboldarstellung() : base(PropertyPages_Resources.Symboldarstellung, 1) { }
    }

    internal class CategoryBeispielwerte : SurrogateCategoryAttribute
    {
        public CategoryBeispielwerte() : base(PropertyPages_Resources.Beispielwerte, 0) { }
    }

    /// <summary>
    /// Caption comes from the Farbverlauffeld resource; it shares 0 with CategoryBeispielwerte.
    /// </summary>
    internal class CategoryFarbverlauf : SurrogateCategoryAttribute
    {
        public CategoryFarbverlauf() : base(PropertyPages_Resources.Farbverlauffeld, 0) { }
    }
}
