namespace BriveVik.Maps.Layout.Properties
{
    /// <summary>
    /// Layer type icons of the layout styles. Icons are XAML image definitions; here they are
    /// blank placeholders of 16 x 16.
    /// </summary>
    internal static class Resources
    {
        private const string BlankXaml = "<Canvas xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Width=\"16\" Height=\"16\" />";

        internal static string Typ_Linienlayer => BlankXaml;
        internal static string Typ_TopoLinienlayer => BlankXaml;
        internal static string Typ_Flachenlayer => BlankXaml;
        internal static string Typ_TopoFlachenlayer => BlankXaml;
        internal static string Typ_Textlayer => BlankXaml;
        internal static string Typ_Topotextlayer => BlankXaml;
        internal static string Typ_Dekolayer => BlankXaml;
        internal static string Typ_Punktlayer => BlankXaml;
    }
}
