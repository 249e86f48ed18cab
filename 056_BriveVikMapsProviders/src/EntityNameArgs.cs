namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Which name of the entities of a geographic structure <see cref="IGeographicStructure.GetEntityName"/>
    /// returns: the name of one element ("Gebiet") or of the elements ("Gebiete"). The other names
    /// are the ones the callers of the different versions use for these two.
    /// </summary>
    public enum EntityNameArgs
    {
        /// <summary>Name of one element, e.g. "Gebiet".</summary>
        Singular = 0,
        Single = Singular,
        Default = Singular,
        Standard = Singular,
        Neutral = Singular,
        Name = Singular,
        EntityName = Singular,
        SingularName = Singular,
        SingularCaption = Singular,
        SingularCaps = Singular,
        SingularPos = Singular,
        SingularWithArticle = Singular,
        ForSingularWithArticle = Singular,
        SystematicSingular = Singular,
        GenericSingular = Singular,
        Singularized = Singular,
        DefiniteArticleText = Singular,
        Caption = Singular,
        Capitalized = Singular,
        Short = Singular,
        ShortName = Singular,
        Shortest = Singular,
        Synonym = Singular,
        Abteilung = Singular,
        VorgangSchluessel = Singular,
        Zuordnungstabelle = Singular,
        ContainsKey = Singular,

        /// <summary>Name of the elements, e.g. "Gebiete".</summary>
        Plural = 1,
        Multiple = Plural,
        PluralName = Plural,
        PluralCaps = Plural,
        PluralPos = Plural,
        PluralProper = Plural,
        PluralWithArticle = Plural,
        PluralDefiniteArticleText = Plural,
        PluralFirstLetterUpperCase = Plural,
        SystematicPlural = Plural,
        GenericPlural = Plural,
        GeneraNetMultipl = Plural,
        Pluralized = Plural,
        BothPlural = Plural,
        LayerNamePlural = Plural,
        BorderName = Plural,
        GeographicBorderName = Plural,
        LegendEntry = Plural,
        Full = Plural,
        FullName = Plural,
        Wide = Plural,
        Cases = Plural,
        ContextInfo = Plural
    }
}
