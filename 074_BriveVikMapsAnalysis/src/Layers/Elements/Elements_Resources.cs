/*
 * Fixed German texts for the captions of analysis layer elements; each property returns a literal,
 * and the element classes name this class as their default resource class and build their captions
 * from it.
 */
namespace BriveVik.Maps.Analysis.Layers.Elements
{
    /// <summary>Texts of the analysis layer elements.</summary>
    internal static class Elements_Resources
    {
        public static string Analyse { get { return "Analyse"; } }
        public static string Datensatz { get { return "Datensatz"; } }
        public static string DiagrammSymbol { get { return "Diagrammsymbol"; } }
        /// <summary>
        /// This is a format string with two placeholders; string.Format throws a FormatException
        /// when it is given fewer than two arguments.
        /// </summary>
        public static string Fmt_DiagrammSymbolZu_0_1 { get { return "Diagrammsymbol zu {0} {1}"; } }
        public static string Speiche { get { return "Speiche"; } }
        public static string Rasterzelle { get { return "Rasterzelle"; } }
        public static string Beschriftung { get { return "Beschriftung"; } }
        public static string OriginalpositionZeigen { get { return "Originalposition zeigen"; } }
        public static string Textposition { get { return "Textposition"; } }
    }
}
