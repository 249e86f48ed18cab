/*
 * Fixed German display texts for the diagram, diagram size and histogram legends. Each text is a
 * static read-only property that returns a string literal, so no resource lookup or culture switch
 * takes place. The classes are internal and hold no state. Callers read them directly, for example
 * as captions, enum display names or warning texts.
 */
namespace BriveVik.Maps.Analysis.LegendComponents
{
    /// <summary>Texts of the diagram legend components (diagram, size sources, statistics warnings).</summary>
    internal static class BaseDiagramComponent_Resources
    {
        public static string Diagramm { get { return "Diagramm"; } }
        public static string DiagramSizeSources_Analysis { get { return "Wie in der Analyse"; } }
        public static string DiagramSizeSources_DiagramDefined { get { return "Im Diagramm festgelegt"; } }
        /// <summary>
        /// A format string with one placeholder, {0}, for the number of seconds the legend took to
        /// build; it must be passed to string.Format with one argument.
        /// </summary>
        public static string FmtHinweisLangsamerLegendenaufbau { get { return "Der Aufbau der Legende hat {0} Sekunden gedauert."; } }
        /// <summary>
        /// Title and description are used as a pair for the message about incomplete statistics.
        /// </summary>
        public static string StatistikUnvollstaendigTitle { get { return "Statistik unvollständig"; } }
        public static string StatistikUnvollstaendigDescription { get { return "Die Statistik konnte nicht für alle Objekte berechnet werden."; } }
    }

    /// <summary>Texts of the diagram size legend.</summary>
    internal static class BaseDiagramSizeLegendComponent_Resources
    {
        public static string Diagrammgroessenlegende { get { return "Diagrammgrößenlegende"; } }
        public static string NulllinieBeschriften { get { return "Nulllinie beschriften"; } }
    }

    /// <summary>Texts of the histogram legend (the class name keeps its original spelling).</summary>
    internal static class BaseHistorgrammComponent_Resources
    {
        public static string Histogramm { get { return "Histogramm"; } }
        public static string Balkenabstand { get { return "Balkenabstand"; } }
        public static string Beschriftungsintervall { get { return "Beschriftungsintervall"; } }
        public static string Orientierung { get { return "Orientierung"; } }
    }
}
