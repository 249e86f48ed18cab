/*
 * Declares category attributes for the legend settings page, numbered 6 down to 1. Ueberschrift,
 * DarstellungUnwichtig, Rahmen and Hintergrund reuse class names from GenericDarstellung. Each of
 * them passes one more here: 6, 3, 2 and 1 against 3, 2, 1 and 0.
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendEinstellungen
{
    internal class CategoryUeberschrift : SurrogateCategoryAttribute
    {
        public CategoryUeberschrift() : base(PropertyPages_Resources.Ueberschrift, 6) { }
    }
    internal class CategoryInhalt : SurrogateCategoryAttribute
    {
        public CategoryInhalt() : base(PropertyPages_Resources.Inhalt, 5) { }
    }
    internal class CategorySpalten : SurrogateCategoryAttribute
    {
        public CategorySpalten() : base(PropertyPages_Resources.Spalten, 4) { }
    }
    internal class CategoryDarstellungUnwichtig : SurrogateCategoryAttribute
    {
        public CategoryDarstellungUnwichtig() : base(PropertyPages_Resources.Darstellung, 3) { }
    }
    /// <summary>
    /// Passes 3, the same as CategoryDarstellungUnwichtig; LegendInhalt's Musterfeld passes 4.
    /// </summary>
    internal class CategoryMusterfeld : SurrogateCategoryAttribute
    {
        public CategoryMusterfeld() : base(PropertyPages_Resources.Musterfeld, 3) { }
    }
    internal class CategoryRahmen : SurrogateCategoryAttribute
    {
        public CategoryRahmen() : base(PropertyPages_Resources.Rahmen, 2) { }
    }
    internal class CategoryHintergrund : SurrogateCategoryAttribute
    {
        public CategoryHintergrund() : base(PropertyPages_Resources.Hintergrund, 1) { }
    }
}
