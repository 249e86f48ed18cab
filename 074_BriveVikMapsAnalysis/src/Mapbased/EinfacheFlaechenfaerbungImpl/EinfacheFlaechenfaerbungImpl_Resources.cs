/*
 * Static properties return fixed German texts for the area colouring settings; their names match
 * the strings given in the property attributes.
 */
namespace BriveVik.Maps.Analysis.Mapbased.EinfacheFlaechenfaerbungImpl
{
    /// <summary>Resource class of the area colouring properties (named by DefaultResourceClass).</summary>
    internal static class EinfacheFlaechenfaerbungImpl_Resources
    {
        public static string Darstellung { get { return "Darstellung"; } }
        public static string Flaechenstil { get { return "Flächenstil"; } }
        public static string Randbreite { get { return "Randbreite"; } }
        /// <summary>
        /// These two give the names AreaStylesConverter shows for Filled and Border, in the same
        /// order.
        /// </summary>
        public static string AreaStyles_Filled { get { return "Gefüllt"; } }
        public static string AreaStyles_Border { get { return "Nur Rand"; } }
    }
}
