namespace BriveVik.Maps.Layout.Styles.Special
{
    /// <summary>
    /// Display names of the brush kinds a brush template can have (BrushVorlageTypeConverter).
    /// </summary>
    internal static class Special_Resources
    {
        internal static string BrushTypeName_Solid => "Vollfläche";
        internal static string BrushTypeName_Hatch => "Schraffur";
        internal static string BrushTypeName_Gradient => "Farbverlauf";
        internal static string BrushTypeName_Special => "Spezial";
        internal static string Vollflaechig => "Vollflächig";
    }
}
