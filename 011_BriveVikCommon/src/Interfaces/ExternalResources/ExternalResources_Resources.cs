namespace BriveVik.Common
{
    /// <summary>
    /// Names and descriptions of the kinds of outside resources a document needs.
    /// </summary>
    internal static class ExternalResources_Resources
    {
        public static string Datei => "Datei";
        public static string Software => "Software";
        public static string Schriftart => "Schriftart";
        public static string Internet => "Internet";
        public static string RestApi => "REST-Schnittstelle";
        public static string FileDownload => "Datei-Download";
        public static string EsMuessenDatenAusDemInternetVerfuegbarSein => "Es müssen Daten aus dem Internet verfügbar sein.";
    }
}
