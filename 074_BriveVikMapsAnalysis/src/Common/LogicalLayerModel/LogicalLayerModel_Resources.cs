/*
 * Fixed German texts of the logical layer model, one static property each, including the labels
 * for using an element's midpoint or its outline.
 */
namespace BriveVik.Maps.Analysis.Common.LogicalLayerModel
{
    /// <summary>Texts of the logical layer model.</summary>
    internal static class LogicalLayerModel_Resources
    {
        public static string ElementMaskedModes_UseMidpoint { get { return "Mittelpunkt verwenden"; } }
        public static string ElementMaskedModes_UseShape { get { return "Umriss verwenden"; } }
        public static string Fleache { get { return "Fläche"; } }
        public static string Nummer { get { return "Nummer"; } }
    }
}
