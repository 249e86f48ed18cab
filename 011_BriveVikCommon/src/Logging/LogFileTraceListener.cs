/*
 * Writes trace output to a log file whose name carries the date for Daily and Monthly modes plus
 * an instance number. The constructor stores settings and calls Initialize, which opens the first
 * free instance file, writes a header and deletes the oldest files past MaxLogfileCount. Before
 * text is written, WriteIndent checks at most every five minutes whether the day or month has
 * changed and, if so, reinitializes onto a new file. Clear deletes the current file and reopens,
 * and GenerateTempLog joins all matching files into one temp file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace BriveVik.Common.Logging
{
    public class LogFileTraceListener : TextWriterTraceListener
    {
        protected DateTime _LogInitializationTime;
        protected LogFileModeEnum _LogFileMode;
        /// <summary>
        /// Tick count of the last rollover check, compared with _UpdateTimespan (300000 ms, five
        /// minutes).
        /// </summary>
        private int _UpdateTimestamp;
        private const int _UpdateTimespan = 300000;
        /// <summary>
        /// Starts true so the first Initialize does not try to close a writer that was never
        /// opened.
        /// </summary>
        protected bool _Closed;

        /// <summary>
        /// The static defaults are read in the constructor, so changing them affects only listeners
        /// created later.
        /// </summary>
        public static LogFileModeEnum DefaultLogFileMode { get; set; } = LogFileModeEnum.Daily;

        public static int DefaultMaxLogfileCount { get; set; } = 5;

        public static string DefaultLogPath { get; set; } = GlobalConfig.Application.LocalUserAppDataPath;

        public static string DefaultLogName { get; set; } = GlobalConfig.Application.ProductName;

        public static string ExecutablePath
        {
            get
            {
                Assembly entryAssembly = Assembly.GetEntryAssembly();
                // Falls back to the application's path when there is no entry assembly.
                return entryAssembly == null ? GlobalConfig.Application.ExecutablePath : entryAssembly.Location;
            }
        }

        public LogFileModeEnum LogFileMode
        {
            get => _LogFileMode;
            set => _LogFileMode = value;
        }

        public string LogName { get; set; }

        public string LogPath { get; set; }

        public string Filename { get; protected set; }

        protected string FilenamePattern { get; set; }

        public int InstanceNumber { get; protected set; }

        public int MaxLogfileCount { get; set; }

        public LogFileTraceListener()
          : this(LogFileTraceListener.DefaultLogName, LogFileTraceListener.DefaultLogFileMode)
        {
        }

        public LogFileTraceListener(string logName)
          : this(logName, LogFileTraceListener.DefaultLogFileMode)
        {
        }

        public LogFileTraceListener(string logName, LogFileModeEnum mode)
        {
            TraceOutputOptions = TraceOptions.DateTime;
            _UpdateTimestamp = Environment.TickCount;
            _Closed = true;
            LogFileMode = mode;
            LogPath = LogFileTraceListener.DefaultLogPath;
            LogName = logName;
            MaxLogfileCount = LogFileTraceListener.DefaultMaxLogfileCount;
            // Runs last because it reads LogPath, LogName, LogFileMode and MaxLogfileCount.
            Initialize();
        }

        public void Initialize()
        {
            if (!_Closed)
            {
                try
                {
                    Close();
                }
                catch
                {
                }
            }
            Writer = null;
            // Tries instance numbers 0 to 100; an IOException, such as a file held by another
            // process, moves on to the next number. Access denial returns at once with no writer,
            // header or cleanup. If all 101 attempts fail, the header and cleanup still run.
            for (int instanceNumber = 0; instanceNumber <= 100; ++instanceNumber)
            {
                Filename = LogFileTraceListener.GetLogFileName(LogPath, LogName, LogFileMode, instanceNumber);
                FilenamePattern = LogFileTraceListener.GetLogFileName(LogPath, LogName, LogFileMode, instanceNumber, true);
                // Rollover compares the current day or month against this time.
                _LogInitializationTime = DateTime.Now;
                try
                {
                    StreamWriter streamWriter = new StreamWriter(Filename, true, Encoding.Unicode);
                    streamWriter.AutoFlush = Trace.AutoFlush;
                    Writer = streamWriter;
                    _Closed = false;
                    InstanceNumber = instanceNumber;
                }
                catch (UnauthorizedAccessException)
                {
                    return;
                }
                catch (IOException)
                {
                    continue;
                }
                break;
            }
            WriteInitMessage();
            CleanupLogfiles();
        }

        protected void InternalCloseWriter()
        {
            if (Writer == null)
                return;
            Writer.Close();
            _Closed = true;
            Writer = null;
        }

        public void WriteLine() => WriteLine(string.Empty);

        protected override void WriteIndent()
        {
            // Infinite mode skips the check. WriteAlways passes it, but neither date branch
            // matches, so it never rolls over. Rollover happens only on a write, and only when
            // five minutes have passed since the last check.
            if (_LogFileMode != LogFileModeEnum.Infinite && !_Closed && Environment.TickCount - _UpdateTimestamp > LogFileTraceListener._UpdateTimespan)
            {
                _UpdateTimestamp = Environment.TickCount;
                if (_LogFileMode == LogFileModeEnum.Daily && _LogInitializationTime.Day != DateTime.Now.Day || _LogFileMode == LogFileModeEnum.Monthly && _LogInitializationTime.Month != DateTime.Now.Month)
                {
                    lock (this)
                    {
                        // Rechecked under the lock because another thread may already have
                        // reinitialized, which resets _LogInitializationTime and makes the
                        // condition false.
                        if (_LogFileMode == LogFileModeEnum.Daily && _LogInitializationTime.Day != DateTime.Now.Day || _LogFileMode == LogFileModeEnum.Monthly && _LogInitializationTime.Month != DateTime.Now.Month)
                            Initialize();
                    }
                }
            }
            base.WriteIndent();
        }

        /// <summary>
        /// Does nothing when no file is open. The writer is closed without the footer, the file is
        /// deleted and a new one opens under the same dated name. Any failure is swallowed.
        /// </summary>
        public void Clear()
        {
            if (_Closed)
                return;
            try
            {
                InternalCloseWriter();
                File.Delete(Filename);
            }
            catch
            {
            }
            try
            {
                Initialize();
            }
            catch
            {
            }
        }

        public override void Flush()
        {
            base.Flush();
            try
            {
                if (_Closed || Writer == null)
                    return;
                Writer.Flush();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Header: blank line, 60 dashes, start time, product and file versions with bitness, user
        /// and domain, OS and runtime. Flushing puts it on disk at once; subclasses can override
        /// it.
        /// </summary>
        protected virtual void WriteInitMessage()
        {
            WriteLine();
            WriteLine(new string('-', 60));
            string startMessage = string.Format("Neues Log gestartet: " + DateTime.Now.ToString());
            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(ExecutablePath);
            WriteLine(startMessage);
            WriteLine(string.Format("ProduktName: {0} ProduktVersion: {1} FileVersion: {2}", GlobalConfig.Application.ProductName, GlobalConfig.Application.ProductVersion, versionInfo.FileVersion) + (Environment.Is64BitProcess ? " 64-Bit" : " 32-Bit"));
            WriteLine(string.Format("User: " + Environment.UserName + "(" + Environment.UserDomainName + ")"));
            WriteLine(string.Format("System: " + Environment.OSVersion.ToString()));
            WriteLine(string.Format(".Net Runtime Version: " + Environment.Version?.ToString()));
            WriteLine();
            Flush();
        }

        public override void Close()
        {
            // Setting _Closed first keeps the footer writes below from triggering a rollover
            // through WriteIndent.
            _Closed = true;
            _LogInitializationTime = DateTime.MinValue;
            if (Writer != null)
            {
                WriteLine(new string('-', 60));
                WriteLine("Log closed");
            }
            base.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Example: Daily, "App", instance 0 gives "App-2024-05-17-0.log", and pattern=true gives
        /// "App-????-??-??-0.log". The date is local time, like the rollover check.
        /// </summary>
        public static string GetLogFileName(
          string path,
          string logName,
          LogFileModeEnum mode,
          int instanceNumber,
          bool pattern = false)
        {
            switch (mode)
            {
                case LogFileModeEnum.Daily:
                    if (pattern)
                        logName += "-????-??-??";
                    else
                        logName += string.Format("-{0:yyyy-MM-dd}", DateTime.Now);
                    break;
                case LogFileModeEnum.Monthly:
                    if (pattern)
                        logName += "-????-??";
                    else
                        logName += string.Format("-{0:yyyy-MM}", DateTime.Now);
                    break;
            }
            // Infinite and WriteAlways add no date, so "App" with instance 0 becomes "App-0.log".
            return Path.Combine(path, Path.ChangeExtension(logName + "-" + instanceNumber.ToString(), ".log"));
        }

        protected void CleanupLogfiles()
        {
            // Only Daily and Monthly with a positive MaxLogfileCount are pruned, and the wildcard
            // pattern matches only files with the current instance number.
            if (string.IsNullOrEmpty(FilenamePattern))
                return;
            LogFileModeEnum logFileMode = LogFileMode;
            if ((logFileMode != LogFileModeEnum.Daily && logFileMode != LogFileModeEnum.Monthly) || MaxLogfileCount <= 0)
                return;
            try
            {
                string directoryName = Path.GetDirectoryName(FilenamePattern);
                string fileName = Path.GetFileName(FilenamePattern);
                List<string> logFiles = new List<string>((IEnumerable<string>)Directory.GetFiles(directoryName, fileName));
                if (logFiles.Count <= MaxLogfileCount)
                    return;
                // Dates in yyyy-MM-dd or yyyy-MM form sort chronologically, so the oldest come
                // first. Example: 7 files and a limit of 5 delete the two oldest, keeping the
                // current file.
                logFiles.Sort();
                while (logFiles.Count > 0 && logFiles.Count > MaxLogfileCount)
                {
                    string path = logFiles[0];
                    logFiles.RemoveAt(0);
                    try
                    {
                        File.Delete(path);
                    }
                    catch (Exception ex)
                    {
                        // A file that cannot be deleted is still dropped from the list, so the
                        // loop ends.
                        Trace.TraceError("LogFileTraceListener.CleanupLogFile: {0}", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("LogFileTraceListener.CleanupLogFiles: {0}", ex);
            }
        }

        public string GenerateTempLog()
        {
            Flush();
            // Only files with the current instance number match; sorting puts them oldest first.
            string[] logFiles = Directory.GetFiles(Path.GetDirectoryName(FilenamePattern), Path.GetFileName(FilenamePattern), SearchOption.TopDirectoryOnly).ToList().ToArray();
            Array.Sort(logFiles);
            // The file is created in the temp folder under LogName and replaces any earlier one.
            string tempLogPath = Path.Combine(Path.GetTempPath(), LogName + ".log");
            using (FileStream tempLogStream = File.Create(tempLogPath))
            {
                foreach (string logFile in logFiles)
                {
                    // ReadWrite sharing lets the current log be read while this listener still
                    // holds it open for writing.
                    using (FileStream logFileStream = File.Open(logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        logFileStream.CopyTo(tempLogStream);
                }
            }
            return tempLogPath;
        }

        /// <summary>
        /// Daily and Monthly put the date in the name, roll over and are pruned. Infinite and
        /// WriteAlways use one undated file per instance.
        /// </summary>
        public enum LogFileModeEnum
        {
            Daily,
            Monthly,
            Infinite,
            WriteAlways,
        }
    }
}
