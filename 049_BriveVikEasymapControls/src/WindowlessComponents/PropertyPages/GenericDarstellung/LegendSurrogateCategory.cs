/*
 * Declares category attributes for display-related property pages. Each pairs a
 * PropertyPages_Resources caption with an integer for SurrogateCategoryAttribute, from 10
 * (Massstabsleiste, Quelle) down to 0 (Hintergrund). They are distinct types from the equally
 * named categories in the Generic and LegendEinstellungen namespaces, so a surrogate's using
 * directives decide which caption and number it gets. Several class names differ from the resource
 * key they use.
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.GenericDarstellung
{
    internal class CategoryMassstabsleiste : SurrogateCategoryAttribute
    {
        public CategoryMassstabsleiste() : base(PropertyPages_Resources.Massstabsleiste, 10) { }
    }

    /// <summary>
    /// Passes 10 where the Generic namespace's CategoryQuelle passes 1; which one applies depends
    /// on the imported namespace.
    /// </summary>
    internal class CategoryQuelle : SurrogateCategoryAttribute
    {
        public CategoryQuelle() : base(PropertyPages_Resources.Quelle, 10) { }
    }

    internal class CategorySkalierung : SurrogateCategoryAttribute
    {
        public CategorySkalierung() : base(PropertyPages_Resources.Skalierung, 9) { }
    }

    internal class CategoryService : SurrogateCategoryAttribute
    {
        public CategoryService() : base(PropertyPages_Resources.Service, 8) { }
    }

    /// <summary>
    /// Takes the same Darstellung caption and the same number 2 as CategoryDarstellungUnwichtig
    /// below; only the attribute type differs.
    /// </summary>
    internal class CategoryDarstellungWichtig : SurrogateCategoryAttribute
    {
        public CategoryDarstellungWichtig() : base(PropertyPages_Resources.Darstellung, 2) { }
    }

    internal class CategorySektorbeschriftung : SurrogateCategoryAttribute
    {
        public CategorySektorbeschriftung() : base(PropertyPages_Resources.Sektorbeschriftung, 6) { }
    }


    internal class CategoryKachelsystem : SurrogateCategoryAttribute
    {
        public CategoryKachelsystem() :
            base(PropertyPages_Resources.Kachelsystem, 6)
        { }
    }

    internal class CategoryText : SurrogateCategoryAttribute
    {
        public CategoryText() :
            base(PropertyPages_Resources.Text, 5)
        { }
    }


    internal class CategoryAusgabeDerKacheln : SurrogateCategoryAttribute
    {
        public CategoryAusgabeDerKacheln() :
            base(PropertyPages_Resources.AusgabeDerKacheln, 5)
        { }
    }

    internal class CategoryErweiterteEinstellungen : SurrogateCategoryAttribute
    {
        public CategoryErweiterteEinstellungen() :
            base(PropertyPages_Resources.ErweiterteEinstellungen, 5)
        { }
    }

    internal class CategoryLaengenUndBreitengradnetz : SurrogateCategoryAttribute
    {
        public CategoryLaengenUndBreitengradnetz() :
            base(PropertyPages_Resources.LaengenUndBreitengradnetz, 5)
        { }
    }

    internal class CategoryInseldarstellung : SurrogateCategoryAttribute
    {
        public CategoryInseldarstellung() :
            base(PropertyPages_Resources.Inseldarstellung, 4)
        { }
    }

    internal class CategorySchrift : SurrogateCategoryAttribute
    {
        public CategorySchrift() :
            base(PropertyPages_Resources.Schrift, 4)
        { }
    }

    internal class CategoryUeberschrift : SurrogateCategoryAttribute
    {
        public CategoryUeberschrift() :
            base(PropertyPages_Resources.Ueberschrift, 3)
        { }
    }

    /// <summary>
    /// The caption comes from the Farben resource, not from a resource named after the class.
    /// </summary>
    internal class CategoryUmfaerbungKacheln : SurrogateCategoryAttribute
    {
        public CategoryUmfaerbungKacheln() :
            base(PropertyPages_Resources.Farben, 3)
        { }
    }

    internal class CategoryVektorkacheln : SurrogateCategoryAttribute
    {
        public CategoryVektorkacheln() :
            base(PropertyPages_Resources.Vektorkacheln, 3)
        { }
    }

    /// <summary>
    /// The caption comes from the Effekt resource.
    /// </summary>
    internal class CategoryTexteffekt : SurrogateCategoryAttribute
    {
        public CategoryTexteffekt() :
            base(PropertyPages_Resources.Effekt, 3)
        { }
    }

    /// <summary>
    /// Its arguments are the same as CategoryDarstellungWichtig's; in LegendEinstellungen the class
    /// of this name passes 3.
    /// </summary>
    internal class CategoryDarstellungUnwichtig : SurrogateCategoryAttribute
    {
        public CategoryDarstellungUnwichtig() : base(PropertyPages_Resources.Darstellung, 2) { }
    }

    internal class CategoryGeometrie : SurrogateCategoryAttribute
    {

        public CategoryGeometrie() : base(PropertyPages_Resources.Geometrie, 2) { }

    }

    internal class CategoryRahmen : SurrogateCategoryAttribute
    {
        public CategoryRahmen() : base(PropertyPages_Resources.Rahmen, 1) { }
    }

    /// <summary>
    /// Has the lowest number in this namespace; the LegendEinstellungen class of the same name
    /// passes 1.
    /// </summary>
    internal class CategoryHintergrund : SurrogateCategoryAttribute
    {
        public CategoryHintergrund() : base(PropertyPages_Resources.Hintergrund, 0) { }
    }
}
