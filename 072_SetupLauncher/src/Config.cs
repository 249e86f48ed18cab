namespace SetupLauncher
{
    /// <summary>
    /// Конфигурация установщика.
    /// </summary>
    internal static class Config
    {
        /// <summary>
        /// The mutex name is built from this value, so launchers with the same value block each
        /// other and return 999.
        /// </summary>
        public static readonly string LauncherGuid = ("ad24269e-e881-44af-8ed8-8163a9f9ef9e").ToString();

        /// <summary>
        /// %TEMP% is expanded at run time; the last path segment also names the log file.
        /// </summary>
        public static readonly string TempFolder = ("%TEMP%\\ad24269e-e881-44af-8ed8-8163a9f9ef9e");

        public static readonly string Program = ("easymap_12_3_x64.exe");

        /// <summary>
        /// Возвращает полное имя исполняемого файла установщика.
        /// </summary>
        public static string GetCmd(string path)
        {
            // Path.Combine returns the file name alone when path is empty.
            return System.IO.Path.Combine(path, Program);
        }
    }
}
