namespace BriveVik.Easymap.App.Dialogs.AppInfo
{
    /// <summary>
    /// Texts of the licence page of the program information (no .resx exists; plain texts).
    /// </summary>
    internal static class AppInfoResources
    {
        internal static string Schliessen => "Schließen";
        internal static string TrialVersionText => "Testversion";
        internal static string SingleUserText => "Einzelplatzlizenz";
        internal static string MultiUserText => "Mehrplatzlizenz";
    }
}
