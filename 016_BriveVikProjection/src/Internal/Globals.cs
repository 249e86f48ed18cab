using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using BriveVik.Projection.Internal.PInvoke;

namespace BriveVik.Projection.Internal
{
    /// <summary>
    /// Der gemeinsame PROJ-Kontext des Programms: Dateisuche, Protokollierung, letzter Fehler.
    /// </summary>
    internal static class Globals
    {
        private static ProjContextHandle s_context;
        private static ProjApiDefs.finderDelegate s_finder;
        private static ProjApiDefs.finderDelegate s_programFinder;
        private static readonly ProjApiDefs.loggingDelegate s_logger = OnLog;
        private static int s_suspendCount;
        private static string s_lastLogMessage;

        /// <summary>
        /// Der Kontext; beim ersten Zugriff angelegt. "+init=epsg:nnnn"-Definitionen werden wie in PROJ.4
        /// aufgelöst (Achsreihenfolge Ost/Nord, Länge/Breite).
        /// </summary>
        internal static ProjContextHandle Context
        {
            get
            {
                lock (ProjLocked.SyncRoot)
                {
                    if (s_context == null)
                    {
                        DllSearchPath.Initialize();
                        ProjContextHandle ctx = ProjApiDefs.proj_context_create();
                        ProjLocked.proj_context_use_proj4_init_rules(ctx, 1);
                        ProjApiDefs.proj_log_func(ctx, IntPtr.Zero, s_logger);
                        ProjApiDefs.proj_log_level(ctx, PJ_LOG_LEVEL.PJ_LOG_ERROR);
                        if (s_finder != null)
                            ProjApiDefs.proj_context_set_file_finder(ctx, s_finder, IntPtr.Zero);
                        s_context = ctx;
                    }
                    return s_context;
                }
            }
        }

        /// <summary>
        /// Setzt die Dateisuche für PROJ-Ressourcen (proj.db, Gitter). Liefert sie einen Pfad, der nicht
        /// existiert, sucht PROJ an seinen eigenen Orten weiter.
        /// </summary>
        internal static void SetFinder(ProjApiDefs.finderDelegate finder)
        {
            lock (ProjLocked.SyncRoot)
            {
                s_programFinder = finder;
                s_finder = finder == null ? null : new ProjApiDefs.finderDelegate(FindExisting);
                if (s_context != null)
                {
                    if (s_finder != null)
                        ProjApiDefs.proj_context_set_file_finder(s_context, s_finder, IntPtr.Zero);
                    else
                        ProjApiDefs.internal_proj_context_set_file_finder(s_context.DangerousGetHandle(), IntPtr.Zero, IntPtr.Zero);
                }
            }
        }

        private static IntPtr FindExisting(IntPtr context, IntPtr pName, IntPtr userData)
        {
            IntPtr path = s_programFinder(context, pName, userData);
            string file = ProjLocked.PtrToStringUTF8(path, 2048);
            return file != null && File.Exists(file) ? path : IntPtr.Zero;
        }

        /// <summary>
        /// Pfad der benutzten proj.db.
        /// </summary>
        internal static string ProjDatabasePath
        {
            get
            {
                lock (ProjLocked.SyncRoot)
                {
                    Utf8ConstStringSafeHandle path = ProjApiDefs.proj_context_get_database_path(Context);
                    return path.IsInvalid ? null : path.ToString();
                }
            }
        }

        /// <summary>
        /// Text des letzten PROJ-Fehlers im Kontext (oder der letzten Fehlermeldung von PROJ).
        /// </summary>
        internal static string GetLastError()
        {
            lock (ProjLocked.SyncRoot)
            {
                int err = ProjApiDefs.proj_context_errno(Context);
                if (err != 0)
                {
                    Utf8ConstStringSafeHandle text = ProjApiDefs.proj_context_errno_string(Context, err);
                    if (!text.IsInvalid)
                        return text.ToString();
                }
                return s_lastLogMessage ?? string.Empty;
            }
        }

        /// <summary>
        /// Unterdrückt die Fehlermeldungen von PROJ bis zum passenden ResumeLogging (verschachtelbar).
        /// </summary>
        internal static void SuspendLogging()
        {
            lock (ProjLocked.SyncRoot)
            {
                if (s_suspendCount++ == 0)
                    ProjApiDefs.proj_log_level(Context, PJ_LOG_LEVEL.PJ_LOG_NONE);
            }
        }

        internal static void ResumeLogging()
        {
            lock (ProjLocked.SyncRoot)
            {
                if (s_suspendCount > 0 && --s_suspendCount == 0)
                    ProjApiDefs.proj_log_level(Context, PJ_LOG_LEVEL.PJ_LOG_ERROR);
            }
        }

        private static void OnLog(IntPtr context, PJ_LOG_LEVEL level, IntPtr pLogMessage)
        {
            string message = ProjLocked.PtrToStringUTF8(pLogMessage, 2048);
            if (level == PJ_LOG_LEVEL.PJ_LOG_ERROR)
                s_lastLogMessage = message;
            Trace.WriteLine(message, "PROJ");
        }
    }

    /// <summary>
    /// Suchpfad der nativen PROJ-Bibliothek. Unter Windows liegt sie neben dem Programm; unter Mono
    /// ordnet die dllmap "proj" der Systembibliothek zu, es ist nichts einzustellen.
    /// </summary>
    internal static class DllSearchPath
    {
        private static bool s_initialized;

        internal static void Initialize()
        {
            if (s_initialized)
                return;
            s_initialized = true;
            // Windows-only: the program's own directory for proj.dll.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                SetDllDirectory(AppDomain.CurrentDomain.BaseDirectory);
        }

        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetDllDirectory(string lpPathName);
    }
}
