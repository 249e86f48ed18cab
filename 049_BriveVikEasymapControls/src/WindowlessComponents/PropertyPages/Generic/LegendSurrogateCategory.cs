/*
 * Declares category attributes for the general property pages. Each one pairs a caption from
 * PropertyPages_Resources with an integer passed to SurrogateCategoryAttribute. The integers run
 * from 4 down to 0, and several categories share one, such as Informationen and Datensatz at 4.
 * The same class names exist in other PropertyPages namespaces with other values. The namespace a
 * surrogate imports decides which one applies.
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Generic
{
    internal class CategoryInformationen : SurrogateCategoryAttribute
    {
        public CategoryInformationen() : base(PropertyPages_Resources.Informationen, 4) { }
    }

    internal class CategoryRecordInfos : SurrogateCategoryAttribute
    {
        public CategoryRecordInfos() : base(PropertyPages_Resources.Datensatz, 4) { }
    }

    internal class CategoryBezeichnungUndEditierbarkeit : SurrogateCategoryAttribute
    {
        public CategoryBezeichnungUndEditierbarkeit() : base(PropertyPages_Resources.BezeichnungSichtbarkeit, 3) { }
    }

    internal class CategorySichtbarkeit : SurrogateCategoryAttribute
    {
        public CategorySichtbarkeit() : base(PropertyPages_Resources.Cat_Sichtbarkeit, 3) { }
    }

    internal class CategoryGebiet : SurrogateCategoryAttribute
    {
        public CategoryGebiet() : base(PropertyPages_Resources.Gebiet, 3) { }
    }

    /// <summary>
    /// Used by LegendRoot, BoundDataSource and BoundAnalysis, whose files import this namespace.
    /// </summary>
    internal class CategoryBezug : SurrogateCategoryAttribute
    {
        public CategoryBezug() : base(PropertyPages_Resources.Bezug, 2) { }
    }

    internal class CategoryGroessenaenderung : SurrogateCategoryAttribute
    {
        public CategoryGroessenaenderung() : base(PropertyPages_Resources.Groessenaenderung, 2) { }
    }

    internal class CategorySonstigeDarstellung2 : SurrogateCategoryAttribute
    {
        public CategorySonstigeDarstellung2() : base(PropertyPages_Resources.Darstellung, 2) { }
    }

    internal class CategoryPosition : SurrogateCategoryAttribute
    {
        public CategoryPosition() : base(PropertyPages_Resources.Position, 1) { }
    }

    /// <summary>
    /// Same class name as CategoryQuelle in GenericDarstellung, which passes 10 instead of 1.
    /// </summary>
    internal class CategoryQuelle : SurrogateCategoryAttribute
    {
        public CategoryQuelle() : base(PropertyPages_Resources.Quelle, 1) { }
    }

    internal class CategoryGroesse : SurrogateCategoryAttribute
    {
        public CategoryGroesse() : base(PropertyPages_Resources.Groesse, 0) { }
    }

    internal class CategoryKoordinaten : SurrogateCategoryAttribute
    {
        public CategoryKoordinaten() : base(PropertyPages_Resources.Koordinaten, 0) { }
    }

    internal class CategoryProjektion : SurrogateCategoryAttribute
    {
        public CategoryProjektion() : base(PropertyPages_Resources.Projektion, 0) { }
    }
}
