/*
 * Property-grid category attributes for the style properties. Each subclass passes a fixed German
 * caption and a tab count to the base, which prefixes the caption through
 * CategoryResAttribute.ApplyLeadingTabs. More tabs put a category further up: Allgemein with 8
 * comes first and Sichtbarkeit with 1 comes last.
 */
using System.ComponentModel;
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
    /// <summary>
    /// Property grid categories of the style properties. The leading tabs (invisible) put the
    /// categories in this order: Allgemein, Darstellung, Textfeld, Texteffekt, Textplatzierung,
    /// Flächenumring, Einheiten, Sichtbarkeit.
    /// </summary>
    public abstract class StyleCategoryAttribute : CategoryAttribute
    {
        /// <summary>
        /// Protected and abstract, so categories come only from the fixed subclasses below.
        /// </summary>
        protected StyleCategoryAttribute(string category, int nLeadingTabs)
            : base(CategoryResAttribute.ApplyLeadingTabs(category, nLeadingTabs))
        {
        }
    }

    public class CategoryAllgemeinAttribute : StyleCategoryAttribute
    {
        /// <summary>
        /// Eight tabs, the highest count, keep this category at the top.
        /// </summary>
        public CategoryAllgemeinAttribute() : base("Allgemein", 8) { }
    }

    public class CategoryDarstellungAttribute : StyleCategoryAttribute
    {
        public CategoryDarstellungAttribute() : base("Darstellung", 7) { }
    }

    public class CategoryTextfeldAttribute : StyleCategoryAttribute
    {
        public CategoryTextfeldAttribute() : base("Textfeld", 6) { }
    }

    public class CategoryTextEffectAttribute : StyleCategoryAttribute
    {
        public CategoryTextEffectAttribute() : base("Texteffekt", 5) { }
    }

    public class CategoryTextplatzierungAttribute : StyleCategoryAttribute
    {
        public CategoryTextplatzierungAttribute() : base("Textplatzierung", 4) { }
    }

    public class CategoryFlaechenumringAttribute : StyleCategoryAttribute
    {
        /// <summary>
        /// Three tabs place the area-border category between text placement (4) and units (2).
        /// </summary>
        public CategoryFlaechenumringAttribute() : base("Flächenumring", 3) { }
    }

    public class CategoryUnitsAttribute : StyleCategoryAttribute
    {
        public CategoryUnitsAttribute() : base("Einheiten", 2) { }
    }

    public class CategoryVisibilityAttribute : StyleCategoryAttribute
    {
        /// <summary>
        /// A single tab, the lowest count, puts visibility last; a new category needs a count that
        /// places it where it should appear.
        /// </summary>
        public CategoryVisibilityAttribute() : base("Sichtbarkeit", 1) { }
    }
}
