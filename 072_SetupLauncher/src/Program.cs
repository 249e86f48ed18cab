/*
 * Unpacks the embedded installer files into a temporary folder, runs the installer from there with
 * the launcher's own arguments, waits for it and returns its exit code. Main holds a named mutex
 * for the whole run, then calls CopyResourceFiles, Execute and DeleteTempFolder in that order.
 * Errors are gathered in the shared _Log string instead of being thrown, and Main writes that text
 * to a log file on the way out.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;

namespace SetupLauncher
{
    /// <summary>
    /// Программа.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Копирует ресурсы во временную папку.
        /// </summary>
        /// <param name="path">путь к временной папке</param>
        private static void CopyResourceFiles(string path)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();

            // Only resources under this prefix are extracted, so other embedded resources stay in
            // the assembly.
            foreach (string resource in assembly.GetManifestResourceNames()
                .Where(n => n.StartsWith("SetupLauncher.files.")))
            {
                // Strips the prefix to get the file name, e.g. "SetupLauncher.files.setup.dat"
                // becomes "setup.dat".
                string fileName = resource.Replace("SetupLauncher.files.", "");

                try
                {
                    using (Stream resFileStream = assembly.GetManifestResourceStream(resource))
                    {
                        // FileMode.Create overwrites a file left over from an earlier run.
                        using (FileStream fileStream = File.Open(Path.Combine(path, fileName), FileMode.Create,
                            FileAccess.Write))
                        {
                            resFileStream.CopyTo(fileStream);
                        }
                    }
                }
                catch (Exception error)
                {
                    // A failed file is logged and skipped, so the remaining files are still
                    // copied.
                    _Log += String.Format("{0}\r\n{1}\r\n", fileName, error);
                }
            }
        }

        /// <summary>
        /// Удаляет временную папку.
        /// </summary>
        private static void DeleteTempFolder(string path)
        {
            try
            {
                // Recursive delete; failures are ignored because the installer's exit code matters
                // more than cleanup.
                Directory.Delete(path, true);
            }
            catch { }
        }

        /// <summary>
        /// Выполняет установка системы.
        /// </summary>
        /// Warn: Путь может содержать спец.символы.
        private static int Execute(string path, string[] arguments)
        {
            using (Process process = new Process())
            {
                // The child starts in the launcher's current directory, not the temp folder, so
                // relative paths in the arguments resolve as the user typed them.
                process.StartInfo.WorkingDirectory = System.Environment.CurrentDirectory;
                process.StartInfo.FileName = Path.Combine(path, Config.Program);
                process.StartInfo.Arguments = GetArguments(arguments);

                if (process.Start())
                {
                    // Blocking here keeps Main from deleting the temp folder while the installer
                    // still runs.
                    process.WaitForExit();

                    return process.ExitCode;
                }
                else
                {
                    return process.ExitCode;
                }
            }
        }

        /// <summary>
        /// Данные для Execute
        /// </summary>
        private static string GetArguments(string[] arguments)
        {
            bool first = true;

            StringBuilder sb = new StringBuilder();
            // The first element from GetCommandLineArgs is the launcher itself, so it is skipped.
            foreach (string arg in arguments)
            {
                if (first)
                {
                    first = false;
                    continue;
                }

                // Arguments with spaces get quotes, and trailing backslashes are doubled so the
                // last one cannot escape the closing quote, e.g. C:\My Dir\ becomes "C:\My Dir\\".
                if (arg.Contains(" ") && !arg.Contains("\""))
                    sb.Append("\"" + arg + new string('\\', arg.Length - arg.TrimEnd('\\').Length) + "\" "); // Если есть пробелы
                else
                    sb.Append(arg + " ");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Загрузчик и распаковщик установщика.
        /// </summary>
        /// <returns>код ошибки: 0 нет ошибки</returns>
        [STAThread]
        private static int Main()
        {
            bool createdNew;
            // The session-local name lets only one launcher per user session get past this point.
            using (new Mutex(false, "Local\\EMSetupLauncher_" + Config.LauncherGuid, out createdNew))
            {
                if (!createdNew)
                {
                    // 999 tells the caller that another launcher instance is already running.
                    return 999;
                }

                int defaultReturn = 0;

                try
                {
                    string[] arguments = Environment.GetCommandLineArgs();
                    try
                    {
                        string tempFolder = (Environment.ExpandEnvironmentVariables(Config.TempFolder));
                        Directory.CreateDirectory(tempFolder);

                        try
                        {
                            CopyResourceFiles(tempFolder);

                            defaultReturn = Execute(tempFolder, arguments);
                            return defaultReturn;
                        }
                        finally
                        {
                            // Runs after Execute returns or throws, so the extracted files are
                            // removed in both cases.
                            DeleteTempFolder(tempFolder);
                        }
                    }
                    catch (Exception error)
                    {
                        _Log += String.Format("{0}\r\n", error);
                        // Exit code 1 means the launcher failed before or while starting the
                        // installer.
                        return 1;
                    }
                }
                finally
                {
                    try // Защита от краша приложения, при записи лога. И сохранение кода ошибки
                    {
                        if (!String.IsNullOrEmpty(_Log))
                        {
                            // The log is named after the temp folder's last segment and saved in
                            // the system temp path, outside the deleted folder.
                            string fileName = Path.GetFileName(Config.TempFolder);
                            File.WriteAllText(Path.Combine(Path.GetTempPath(), fileName + ".log"), _Log);
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Хранилище логов
        /// </summary>
        static string _Log = string.Empty;
    }
}
