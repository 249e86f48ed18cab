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

        KlassenlosDirekt = 0x1000 | 4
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
        Direkt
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
    }
}
