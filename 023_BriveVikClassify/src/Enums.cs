using System;
using System.ComponentModel;

#pragma warning disable IDE1006 // Benennungsstile

namespace BriveVik.Classify
{
    public enum GenModes
    {
        /// <summary>
        /// Eine Klassifizierung, bei der die Klassen und Farben durch den Benutzer festgelegt werden können
        /// </summary>
        [Description("Statische Klassifizierung")]
        Benutzerdefiniert = 0,
        /// <summary>
        /// Eine Klassifizierung, bei der jede Klasse exakt den gleichen Bruchteil der Elemente enthält
        /// </summary>
        [Description("Gleichverteilte Klassifizierung")]
        Gleichverteilt = 1,
        /// <summary>
        /// Eine Klassifizierung, bei der alle Klassen die gleiche 'Breite' (als Zahlenwert) haben
        /// </summary>
        [Description("Äquidistante Klassifizierung")]
        Äquidistant = 2,
        /// <summary>
        /// Eine Klassifizierung, die von den Quelldaten abhängt und die Berechnung statistischer Werte der Quelldaten oder eine Komponente 'TerminTag' benötigen
        /// </summary>
        [Description("Merkmalsklassifizierung")]
        Merkmal = 3,
        /// <summary>
        /// Eine Klassifizierung, bei der unterhalb und oberhalb des Mittelwertes die selbe Anzahl Klassen generiert wird
        /// </summary>
        [Description("Mittelwert-Klassifizierung")]
        Mittelwert = 7,
        /// <summary>
        /// Eine Klassifizierung, bei der unterhalb und oberhalb des Mittelwertes der selbe Anteil an Erfassungsdauer liegt. Bei Erfassungsdauer muss ein entsprechdnder Parameter angegeben werden
        /// </summary>
        [Description("Summengleich-Klassifizierung")]
        Summengleich = 8,
        /// <summary>
        /// Eine Klassifizierung, bei der die generierten Klassen mit den Rändern von Sigma-Bereichen und deren Wahrscheinlichkeit auf der Glockenkurve der Normalverteilung übereinstimmen
        /// </summary>
        [Description("Gaußsche Normalverteilung-Klassifizierung")]
        Gauss = 9,
        /// <summary>
        /// Eine klassenlose Klassifizierung, bei der sich das Aussehen der dargestellten Elemente aufgrund von Unterschieden im Zahlenwert eines Feldes interpolieren
        /// </summary>
        [Description("Klassenlose Verteilung mit Interpolation innerhalb eines Intervalls")]
        KlassenlosInterval = 0x1000 | 1,
        /// <summary>
        /// Eine klassenlose Klassifizierung, bei der sich die Dimensionen (z.B. Radius) eines Elementes proportional zu den Werten eines Feldes verhalten
        /// </summary>
        [Description("Klassenlose Verteilung mit linear-proportionaler Berechnung (Größenproportionalität)")]
        KlassenlosProportionalLinear = 0x1000 | 2,
        /// <summary>
        /// Eine klassenlose Klassifizierung, bei der sich die Fläche eines Elementes proportional zu den Werten eines Feldes verhalten
        /// </summary>
        [Description("Klassenlose Verteilung mit quadratisch-proportionaler Berechnung (Flächenproportionalität)")]
        KlassenlosProportionalSqrt = 0x1000 | 3,
        /// <summary>
        /// Eine klassenlose Klassifizierung, die das direkte Ablesen des Wertes eines Feldes auf der Karte vereinfacht
        /// </summary>
        [Description("Klassenlose Verteilung mit direktem Ablesen des Wertes")]

        KlassenlosDirekt = 0x1000 | 4,

        // Further names the callers use. A name that means one of the modes above stands for it
        // (same value); the rest are new values.
        /// <summary>
        /// Kein Modus bestimmt (noch nicht generiert).
        /// </summary>
        [Browsable(false)]
        None = -1,
        [Browsable(false)]
        Unbestimmt = None,
        /// <summary>
        /// Bit der klassenlosen Modi (<see cref="GenModesConstants.KlassenlosMask"/>).
        /// </summary>
        [Browsable(false)]
        Stufenlos = GenModesConstants.KlassenlosMask,
        [Browsable(false)]
        UserDefined = Benutzerdefiniert,
        [Browsable(false)]
        DetectEqVertLines = Gleichverteilt,
        [Browsable(false)]
        GleicheKlassenbesetzung = Gleichverteilt,
        [Browsable(false)]
        Aequidistant = Äquidistant,
        [Browsable(false)]
        GleicheKlassenbreite = Äquidistant,
        [Browsable(false)]
        Count = Äquidistant,
        [Browsable(false)]
        SearchDiscrete = Merkmal,
        [Browsable(false)]
        Merkmale = Merkmal,
        [Browsable(false)]
        Nominal = Merkmal,
        [Browsable(false)]
        EqualIntervalOldGen = Merkmal,
        [Browsable(false)]
        ArithmetischesMittel = Mittelwert,
        [Browsable(false)]
        DetectHomogeneity = Mittelwert,
        [Browsable(false)]
        GaussVerteilung = Gauss,
        [Browsable(false)]
        Continuous = KlassenlosInterval,
        [Browsable(false)]
        Color = KlassenlosInterval,
        [Browsable(false)]
        Proportional = KlassenlosProportionalLinear,
        [Browsable(false)]
        Size = KlassenlosProportionalLinear,
        [Browsable(false)]
        Chart = KlassenlosProportionalSqrt,
        [Browsable(false)]
        Direct = KlassenlosDirekt,
        [Browsable(false)]
        Klassenlos_Diskret = KlassenlosDirekt,
        [Browsable(false)]
        Klassenlos_nurMinima = 0x1000 | 5,
        [Browsable(false)]
        Klassenlos_nurMaxima = 0x1000 | 6,
        [Browsable(false)]
        Klassenlos_Zufall = 0x1000 | 7,
        [Browsable(false)]
        TabellarischeDefinition = 10,
        [Browsable(false)]
        KeyValues_Section = 11,
        [Browsable(false)]
        ExcelXmlFormat1 = 12,
        [Browsable(false)]
        Automatic = 13,
        [Browsable(false)]
        Wertefolge = 14,
        [Browsable(false)]
        VerteilungProzentual = 15,
        [Browsable(false)]
        VerteilungRelativ90 = 16,
        [Browsable(false)]
        RestklasseProzentual = 17,
        [Browsable(false)]
        RestklasseRelativ90 = 18,
        [Browsable(false)]
        SigmaKlassen = 19,
        [Browsable(false)]
        Tiefenklassifizierung = 20,
        [Browsable(false)]
        LinieElemente = 21,
        [Browsable(false)]
        NominalXCounter = 22,
        [Browsable(false)]
        Hierarchie = 23,
        [Browsable(false)]
        eModePunkte = 24,
    }

    public static class GenModesConstants
    {
        /// <summary>
        /// Bit that marks the classless generation modes in GenModes.
        /// </summary>
        public const int KlassenlosMask = 0x1000;
    }

    /// <summary>
    /// Schema, nach dem bei einer klassenlosen 'Klassifizierung' der dynamischen Pseudo-Werteklassen generiert werden
    /// </summary>
    [Description("Schema, nach dem bei einer klassenlosen 'Klassifizierung' der dynamischen Pseudo-Werteklassen generiert werden")]
    public enum KlassenlosModes
    {
        None,
        Interval,

        ProportionalLinear,
        ProportionalSqrt,
        /// <summary>
        /// Jeder Wert ergibt exakt ein Werteklasse mit selbem von/bis (Zahlenwerte!). 
        /// </summary>
        Direkt,

        // Further names the callers use: names of the modes above share their value, the rest are
        // new values (their GenModes counterpart is Stufenlos | value).
        NichtKlassifiziert = None,
        Linear = Interval,
        LineareInterpolation = Interval,
        EqualSpace = Interval,
        EWGreferenziert = Interval,
        Proportional = ProportionalLinear,
        ProportionaleGroesse = ProportionalLinear,
        SqrtGroesse = ProportionalSqrt,
        Discrete = Direkt,
        AsRestklasse = Direkt,
        Einzelwerte = Direkt,
        Shifting = Direkt,
        WinSpecialColorValues = Direkt,
        PixelOnly = Direkt,
        Transparent = Direkt,
        Long = Direkt,
        MinimaOnly = 5,
        MaximaOnly = 6,
        Random = 7,
        GroupBy = 8,
        AlleKlassen = 9,
        ClassifyValuesOptions = 10,
    }

    /// <summary>
    /// Eine generisches Klassifizierung-Ereignis
    /// </summary>
    public delegate void KlassifizierungEventHandler(Klassifizierung sender);

    /// <summary>
    /// The serialised names differ from the member names, so renaming members keeps stored values
    /// intact.
    /// </summary>
    public enum CmpModes
    {
        [System.Runtime.Serialization.EnumMember(Value = "InclusiveFrom")]
        INKLUSIV_VON = 1,

        [System.Runtime.Serialization.EnumMember(Value = "InclusiveTo")]
        INKLUSIV_BIS = 2,

        [System.Runtime.Serialization.EnumMember(Value = "InclusiveBoth")]
        INKLUSIV = 3,

        [System.Runtime.Serialization.EnumMember(Value = "InclusiveNone")]
        EXKLUSIV = 0,

        /// <summary>
        /// Name the callers use for the comparison that includes both bounds.
        /// </summary>
        Min = INKLUSIV,

        /// <summary>
        /// Name the callers use for the comparison a value class uses by default.
        /// </summary>
        Werteklasse = INKLUSIV_VON,
    };

    [Flags]
    public enum EditedFeature
    {
        None = 0,
        Color = 1,
        Size = 2,
        Custom = 4,
        /// <summary>
        /// Combines all feature flags.
        /// </summary>
        Combi = Color | Size | Custom,

        // Further names the callers use for the same features (colour, size, custom/form, all of
        // them); Border, Klasse and Behaelter are features of their own.
        Border = 8,
        Klasse = 16,
        Behaelter = 32,
        UniformTendenz = 64,
        // The isoline analysis's values (its preferred feature; its page has no tabs), not a size.
        Value = 128,
        // The shape analyses' (isolines, circles) two classifications: the outline's colour (data column 0) and the
        // elements' size, their range or radius (data column 1); the fill is uniform.
        AussenlinieFarbe = Color,

        Undefined = None,
        Invalid = None,
        Unknown = None,
        Nothing = None,
        NotEditable = None,

        Colors = Color,
        Farben = Color,
        Farbe = Color,
        COLOR = Color,
        FillColor = Color,
        Fill = Color,
        Vollfarbe = Size,
        Flaechenfarbe = Color,
        Flaechenfaerbung = Color,
        Flaeche = Color,
        Area = Color,
        Hoehe = Color,
        SymbolColor = Color,
        Brush = Color,
        ColorMap = Color,
        ColorGradient = Color,
        ColorVariableSegments = Color,
        Colorspace = Color,
        Transparenz = Color,
        Values = Color,
        Key = Color,
        Label = Color,
        Faces = Color,
        Edges = Color,
        Isogram = Color,
        Bg = Color,
        Feature1 = Color,
        Group2 = Color,
        Schritte = Color,
        Klassifizierung = Color,
        KlassifizierungBezugsgroesse = Color,
        Werteklassifizierung = Color,

        Sizes = Size,
        Groessen = Size,
        Größe = Size,
        Groesse = Size,
        Symbolsizes = Size,
        Symbolsize = Size,
        SymbolSize = Size,
        Symbolgroesse = Size,
        Symbolgröße = Size,
        Symbolgr = Size,
        SymbolHeight = Size,
        SymbolFontSize = Size,
        SizeVariableFontStyle = Size,
        GRAD = Size,
        Width = Size,
        SizeGradient = Size,
        SizeAmount = Size,
        SizeReal = Size,
        Size2 = Size,
        Zielgroesse = Size,
        Reichweite = Size,
        UmkreisSize = Size,
        UmkreisWidth = Size,
        PatternScales = Size,
        Diagram = Size,
        Geometry = Size,
        DisplayName = Size,
        Feature = Size,
        Group1 = Size,

        Symbole = Custom,
        Symbol = Custom,
        Form = Custom,
        Shape = Custom,
        FontList = Custom,
        SymbolFont = Custom,
        LabelFont = Custom,
        OTHER = Custom,
        CustomControl = Custom,
        CustomGradient = Custom,
        CustomTag = Custom,
        Tag = Custom,
        Intensitaet = Custom,
        Strichlierung = Custom,
        Style = Custom,
        Styles = Custom,
        Standorte = Custom,

        All = Combi,
        AlleAspekte = Combi,
        AlleEigenschaften = Combi,
        Classes = Combi,
        Combined = Combi,
        Combination = Combi,
        Combine = Combi,
        Kombination = Combi,
        CombiSymbol = Combi,
        Symbolformfarbe = Combi,
        Summenlinie = Combi,

        Klasseneinordnung = Klasse,
    }
}
