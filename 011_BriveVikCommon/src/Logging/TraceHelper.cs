/*
 * Gathers the program's error handling in one place. It formats exception chains as text and
 * writes them to System.Diagnostics.Trace, raises TracingError, counts asserts and breaks into an
 * attached debugger, shows error dialogs through GlobalConfig.Application, and builds reports for
 * GenerateErrorReport subscribers. Every DisplayError and DisplayHarmlessError overload fills an
 * ErrorDialogOptions and ends in DisplayError(options). TraceAndReportError chains tracing, an
 * optional debug dialog and, when the SendErrorReports switch is on, a report. The type lists
 * registered through the Add methods are shared static state that decides which exception of a
 * chain is shown and with which message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using BriveVik.Common.Encryption;
using BriveVik.Common.Properties;
using BriveVik.Common.Registry;
using BriveVik.Common.UIElements;
using BriveVik.Common.Utilities;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;

namespace BriveVik.Common.Logging
{
	public static class TraceHelper
	{
		/// <summary>
		/// Built on the first access of Value, which TraceAndReportError makes just before building
		/// a report.
		/// </summary>
		public static Lazy<BoolRegistrySwitch> SendErrorReports = new Lazy<BoolRegistrySwitch>(() =>
		{
            return new BoolRegistrySwitch("Settings", nameof(SendErrorReports), false, Registry.Registry.ProductIndependent, null, null, null);
		});

		/// <summary>
		/// TraceVerbose compares this switch's Level against Verbose. The value is read from the
		/// application configuration under the name "TraceLevel".
		/// </summary>
		public static TraceSwitch TraceSwitch = new TraceSwitch("TraceLevel", "TraceLevel");

		/// <summary>
		/// Only Assert calls with assertFail set raise this count, using a plain ++ on a public
		/// static field.
		/// </summary>
		public static int AssertionCount;

        public static void DisplayError(this IWindow wnd, Exception e)
        {
            // Resolves to the (wnd, e, Title, showOkOnly) overload rather than the
            // displayStackTrace one, because that match needs no default parameters. The other
            // short overloads around it resolve the same way.
            DisplayError(wnd, e, null, false);
        }

        public static void DisplayError(this IWindow wnd, Exception e, bool showOkOnly)
        {
            DisplayError(wnd, e, null, showOkOnly);
        }

        public static void DisplayError(IWindow wnd, Exception e, string Title)
        {
            DisplayError(wnd, e, Title, false);
        }

        public static DisplayErrorMessageModes GetDisplayErrorMessageMode(this Exception ex)
        {
            return DisplayErrorMessageAttribute.GetDisplayErrorMessageMode(ex);
        }

        public static void DisplayError(this Exception e, IWindow wnd)
        {
            DisplayError(wnd, e, null, false);
        }

        public static void DisplayError(this Exception e, IWindow wnd, string Title)
        {
            DisplayError(wnd, e, Title, false);
        }

        /// <summary>
        /// displayStackTrace opens the dialog with its details (message and stack trace) shown;
        /// addExceptionMessage appends the exception's message to the title.
        /// </summary>
        public static void DisplayError(IWindow wnd, Exception e, string Title, bool displayStackTrace, bool addExceptionMessage = false, bool showOkOnly = false, bool showTitleOnly = false)
        {
            var options = GlobalConfig.Application.CreateErrorDialogOptions();
            options.ParentWindow = wnd;
            // Example: Title "Save failed" with message "Disk full" gives "Save failed", a
            // newline, then "Disk full". An empty Title gives just "Disk full", and without
            // addExceptionMessage the Title is used unchanged.
            options.Title = addExceptionMessage && e != null
                ? (string.IsNullOrEmpty(Title) ? e.Message : Title + Environment.NewLine + e.Message)
                : Title;
            options.ShowOkOnly = showOkOnly;
            options.Exception = e;
            options.ShowTitleOnly = showTitleOnly;
            // This only ever switches details on; when false, the value chosen by
            // CreateErrorDialogOptions is kept. SendErrorReport is not touched on this path.
            if (displayStackTrace)
                options.ShowDetails = true;
            DisplayError(options);
        }

        public static void DisplayError(IWindow wnd, Exception e, string Title, bool showOkOnly)
        {
            // Because true is passed here, every call that reaches this overload with showOkOnly
            // set also requests an error report.
            DisplayError(wnd, e, Title, showOkOnly, true);
        }

        public static void DisplayError(IWindow wnd, Exception e, string Title, bool showOkOnly, bool reportErrorOnShowOkOnly)
        {
            DisplayError(wnd, e, null, Title, showOkOnly, reportErrorOnShowOkOnly, false);
        }

        public static void DisplayError(IWindow wnd, Exception e, string Title, bool showOkOnly, bool reportErrorOnShowOkOnly, bool showTitleOnly)
        {
            DisplayError(wnd, e, null, Title, showOkOnly, reportErrorOnShowOkOnly, showTitleOnly);
        }

        public static void DisplayError(IWindow wnd, Exception e, Exception[] exceptions, string Title, bool showOkOnly, bool reportErrorOnShowOkOnly)
        {
            DisplayError(wnd, e, exceptions, Title, showOkOnly, reportErrorOnShowOkOnly, false);
        }

        public static void DisplayError(IWindow wnd, Exception e, Exception[] exceptions, string Title, bool showOkOnly, bool reportErrorOnShowOkOnly, bool showTitleOnly)
        {
            var options = GlobalConfig.Application.CreateErrorDialogOptions();
            options.ParentWindow = wnd;
            options.Title = Title;
            options.ShowOkOnly = showOkOnly;
            options.Exception = e;
            options.Exceptions = exceptions;
            options.ShowTitleOnly = showTitleOnly;
            // A report is requested only when both flags are true; otherwise SendErrorReport keeps
            // the factory's value.
            if (reportErrorOnShowOkOnly && showOkOnly)
                options.SendErrorReport = true;
            DisplayError(options);
        }

        public static void DisplayHarmlessError(IWindow wnd, Exception e, ErrorDialogIcon icon, string Title, bool showTitleOnly)
        {
            var options = GlobalConfig.Application.CreateErrorDialogOptions();
            options.ParentWindow = wnd;
            options.Title = Title;
            // Harmless errors always get an OK-only dialog with no details and no report, whatever
            // the factory's defaults are.
            options.ShowOkOnly = true;
            options.Exception = e;
            options.Exceptions = null;
            options.ShowTitleOnly = showTitleOnly && !string.IsNullOrEmpty(Title);
            options.SendErrorReport = false;
            options.ShowDetails = false;
            options.Icon = icon;
            DisplayError(options);
        }

        public static void DisplayHarmlessError(IWindow wnd, Exception e, string Title)
        {
            DisplayHarmlessError(wnd, e, ErrorDialogIcon.Warning, Title, false);
        }

        public static void DisplayHarmlessError(IWindow wnd, string message, string Title)
        {
            // The text is wrapped in an Exception that is never thrown, so the dialog has an
            // exception to show; its StackTrace is null.
            DisplayHarmlessError(wnd, new Exception(message), ErrorDialogIcon.Warning, Title, false);
        }

        public static void DisplayHarmlessError(IWindow wnd, string message)
        {
            DisplayHarmlessError(wnd, message, null);
        }

        public static void DisplayError(ErrorDialogOptions options)
        {
            // Every dialog path in this class ends here, so how the error is actually shown is up
            // to GlobalConfig.Application.
            GlobalConfig.Application.DisplayError(options);
        }

        [Conditional("TRACE")]
        public static void TraceCallStack(Exception ex = null)
        {
            // Skipping one frame drops TraceCallStack itself, so the trace starts at its caller.
            var stackTrace = new StackTrace(1);
            Trace.TraceInformation($"Stacktrace [TraceCallStack]:\r\n{stackTrace}");
        }

        /// <summary>
        /// Raised by the TraceError overloads after they write to Trace, with the traced text
        /// passed as sender.
        /// </summary>
        public static event EventHandler TracingError;

        /// <summary>
        /// Builds the text once and passes the same string to assert, trace and the TracingError
        /// event. The event's sender is that string, not an object.
        /// </summary>
        /// <remarks>
        /// catched marks an exception that the caller has handled: it is traced without an assert.
        /// throwException throws the exception on after tracing (keeping its stack trace).
        /// </remarks>
        [Conditional("TRACE")]
        public static void TraceError(this Exception exc, bool assert = true, bool throwException = false, bool catched = false)
        {
            // A null exception does nothing: no trace and no event. In builds without TRACE the
            // whole call is removed, including the rethrow requested by throwException.
            if (exc == null)
                return;

            var errorText = GetExceptionInfo(exc);
            if (assert && !catched)
                Assert(errorText, true);
            Trace.TraceError(errorText);
            TracingError?.Invoke(errorText, EventArgs.Empty);
            if (throwException)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exc).Throw();
        }

        [Conditional("TRACE")]
        public static void TraceError(this string msg, Exception exc, bool assert = true)
        {
            // Example: msg "Load" with a null exc gives "Load: ". With an exception, the
            // GetExceptionInfo text follows the colon and starts on a new line.
            var errorText = string.Format("{0}: {1}", msg, exc == null ? null : GetExceptionInfo(exc));
            if (assert)
                Assert(errorText, true);
            Trace.TraceError(errorText);
            TracingError?.Invoke(errorText, EventArgs.Empty);
        }

        [Conditional("TRACE")]
        public static void TraceError(string msg)
        {
            // Traced as it is, without an assert; the event still fires with msg as sender.
            Trace.TraceError(msg);
            TracingError?.Invoke(msg, EventArgs.Empty);
        }

        [Conditional("TRACE")]
        public static void TraceInformation(string msg)
        {
            Trace.TraceInformation(msg);
        }

        [Conditional("TRACE")]
        public static void TraceWarning(string msg)
        {
            Trace.TraceWarning(msg);
        }

        [Conditional("TRACE")]
        public static void TraceInformation(Exception exc)
        {
            if (exc == null)
                return;
            Trace.TraceInformation(GetExceptionInfo(exc));
        }

        [Conditional("TRACE")]
        public static void TraceInformation(string msg, Exception exc)
        {
            Trace.TraceInformation(string.Format("{0}: {1}", msg, exc == null ? null : GetExceptionInfo(exc)));
        }

        [Conditional("TRACE")]
        public static void TraceWarning(Exception exc)
        {
            if (exc == null)
                return;
            Trace.TraceWarning(GetExceptionInfo(exc));
        }

        [Conditional("TRACE")]
        public static void TraceWarning(string msg, Exception exc)
        {
            Trace.TraceWarning(string.Format("{0}: {1}", msg, exc == null ? null : GetExceptionInfo(exc)));
        }

        [Conditional("TRACE")]
        public static void TraceVerbose(string msg)
        {
            // Verbose is the highest TraceLevel, so any lower switch setting returns early. Output
            // goes through Trace.WriteLine rather than TraceInformation.
            if (TraceSwitch.Level < TraceLevel.Verbose)
                return;

            Trace.WriteLine(msg);
        }

        public static string GetExceptionInfo(Exception exc)
        {
            if (exc == null)
                return null;
            // In the format, {2} is the type name, {0} the message and {1} the stack trace.
            // Example: an InvalidOperationException wrapping an IOException gives an
            // "InvalidOperationException: <message>" block, then a tab-indented "+ IOException:
            // <message>" block. The loop moves only the local exc down the chain.
            var excInfo = "\r\n{2}: {0}\r\nStacktrace:\r\n{1}\r\n";
            string errorInfo = string.Format(excInfo, exc.Message, exc.StackTrace, exc.GetType().Name);
            excInfo = "\r\n\t+ {2}: {0}\r\n\tStacktrace:\r\n\t{1}\r\n";
            for (; exc.InnerException != null; exc = exc.InnerException)
                errorInfo += string.Format(excInfo, exc.InnerException.Message, exc.InnerException.StackTrace, exc.InnerException.GetType().Name);
            return errorInfo;
        }

        private static List<Type> m_PreferedExceptionTypes = new List<Type>();

        /// <summary>
        /// Duplicates are ignored.
        /// </summary>
        public static void AddPreferedExceptionType(Type t)
        {
            if (m_PreferedExceptionTypes.Contains(t))
                return;

            m_PreferedExceptionTypes.Add(t);
        }

        private static List<Type> m_SkipExceptionTypes = new List<Type>();

        public static void AddSkipExceptionType(Type t)
        {
            if (m_SkipExceptionTypes.Contains(t))
                return;

            m_SkipExceptionTypes.Add(t);
        }

        private static Dictionary<Type, string> m_ExceptionMessageOverrides = new Dictionary<Type, string>();

        /// <summary>
        /// The first message registered for a type wins; later calls for the same type are ignored.
        /// </summary>
        public static void AddExceptionMessageOverride(Type t, string newMessage)
        {
            if (m_ExceptionMessageOverrides.ContainsKey(t))
                return;

            m_ExceptionMessageOverrides.Add(t, newMessage);
        }

        /// <summary>
        /// Takes effect only after AddAllowedExceptionType has created the list; until then every
        /// message is allowed.
        /// </summary>
        public static bool UseOnlyAllowedExceptionTypeMessages { get; set; }
        private static List<Type> m_AllowedExceptionTypes;

        /// <summary>
        /// The list is created on the first call. Unlike the other Add methods, this one does not
        /// skip duplicates.
        /// </summary>
        public static void AddAllowedExceptionType(Type t)
        {
            if (m_AllowedExceptionTypes == null)
                m_AllowedExceptionTypes = new List<Type>();

            m_AllowedExceptionTypes.Add(t);
        }

        public static bool ContainsExceptionOfType(Exception e, Type t)
        {
            return ContainsExceptionOfType(e, new Type[] { t });
        }

        public static bool ContainsExceptionOfType(Exception e, Type[] aT)
        {
            // Walks from e down the InnerException chain and returns true at the first exception
            // that TypeHelpers.MatchType pairs with any of the given types. A null e returns
            // false.
            while (e != null)
            {
                foreach (Type t in aT)
                {
                    if (TypeHelpers.MatchType(e.GetType(), t))
                        return true;
                }

                e = e.InnerException;
            }

            return false;
        }

        public static bool ContainsExceptionOfType<T>(Exception e)
        {
            while (e != null)
            {
                if (TypeHelpers.MatchType(e.GetType(), typeof(T)))
                    return true;
                e = e.InnerException;
            }
            return false;
        }

        public static Exception GetExceptionOfType(Exception e, Type t)
        {
            // Same walk as ContainsExceptionOfType, but returns the matching exception itself, or
            // null.
            while (e != null)
            {
                if (TypeHelpers.MatchType(e.GetType(), t))
                    return e;
                e = e.InnerException;
            }
            return null;
        }

        public static T GetExceptionOfType<T>(Exception e) where T : Exception
        {
            while (e != null)
            {
                if (TypeHelpers.MatchType(e.GetType(), typeof(T)))
                    return (T)e;
                e = e.InnerException;
            }
            return null;
        }

        public static Exception GetPreferedException(Exception exc)
        {
            // Stage one returns, unchanged, the first exception in the chain that matches a
            // preferred type. Doing so skips the unwrapping and the message overrides below.
            Exception exception = exc;
            while (exception != null)
            {
                foreach (Type i in m_PreferedExceptionTypes)
                {
                    if (TypeHelpers.MatchType(exception.GetType(), i))
                        return exception;
                }
                exception = exception.InnerException;
            }
            // Stages two and three read members of exception directly, so exc must not be null
            // once skip types or overrides are registered. GetExceptionInfo checks for null before
            // calling this.
            exception = exc;
            bool unwrapped = true;

            // Stage two steps to the inner exception while the current one has one and matches a
            // skip type, rescanning the list after each step. Example with
            // TargetInvocationException as the skip type: TargetInvocationException, then
            // TargetInvocationException, then IOException yields the IOException.
            while (unwrapped)
            {
                unwrapped = false;

                foreach (Type type in m_SkipExceptionTypes)
                {
                    if (exception.InnerException != null && TypeHelpers.MatchType(exception.GetType(), type))
                    {
                        exception = exception.InnerException;
                        unwrapped = true;
                        break;
                    }
                }
            }

            // Stage three handles a match against an override type. It returns a new Exception
            // that carries the override message and keeps the found exception as its
            // InnerException.
            foreach (KeyValuePair<Type, string> keyValuePair in m_ExceptionMessageOverrides)
            {
                Type key = keyValuePair.Key;
                if (TypeHelpers.MatchType(exception.GetType(), key))
                {
                    return new Exception(keyValuePair.Value, exception);
                }
            }

            return exception;
        }

        public static Exception GetMostInnerException(Exception exc)
        {
            // exc must not be null. Returns the last exception of the chain, or exc itself when it
            // has no inner exception.
            while (exc.InnerException != null)
                exc = exc.InnerException;
            return exc;
        }

        public static void Assert()
        {
            Assert(null, false);
        }

        /// <summary>
        /// Gates the debugger break below; nothing in this class assigns it.
        /// </summary>
        static bool _DoAssert = true;

        public static void Assert(string message, bool assertFail = false)
        {
            // Only failing asserts are counted, and with GlobalConfig.LogAssert they are traced
            // together with the current stack.
            if (assertFail)
            {
                ++AssertionCount;
                if (GlobalConfig.LogAssert)
                {
                    StackTrace stackTrace = new StackTrace();
                    Trace.TraceError("ASSERT: {0}, {1}", message, stackTrace);
                }
            }

            // The break does not depend on assertFail. With debug features on and a debugger
            // attached, even the parameterless Assert() stops here.
            if (GlobalConfig.DebugFeatures && Debugger.IsAttached)
            {
                var stackTrace = new StackTrace();

                if (_DoAssert)
                    Debugger.Break();
            }
        }

        public static void Assert(bool condition, bool assertFail = false)
        {
            // These condition overloads call Assert(string, bool) only when the condition is
            // false; they differ only in parameter order.
            if (!condition)
                Assert(null, assertFail);
        }

        public static void Assert(bool condition, string message, bool assertFail = false)
        {
            if (!condition)
                Assert(message, assertFail);
        }

        public static void Assert(bool condition, bool assertFail, string message)
        {
            if (!condition)
                Assert(message, assertFail);
        }


        /// <summary>
        /// A nesting counter. Each SuspendDisplayDebugErrors needs one matching
        /// ResumeDisplayDebugErrors, and TraceAndReportError shows debug dialogs only while the
        /// count is zero or below.
        /// </summary>
        private static int s_suspendedDisplayDebugErrors = 0;

        public static void SuspendDisplayDebugErrors()
        {
            ++s_suspendedDisplayDebugErrors;
        }

        public static void ResumeDisplayDebugErrors()
        {
            --s_suspendedDisplayDebugErrors;
        }

        /// <remarks>
        /// silent: no debug dialog; showMessageBox: the error is shown to the user (unless silent).
        /// Programming errors, warnings and function-related errors are traced and reported like
        /// any other error.
        /// </remarks>
        public static void TraceAndReportError(this Exception ex, bool assert = true, bool debugMsg = true, bool silent = false, bool showMessageBox = false,
            bool isProgrammingError = false, bool isProgrammingWarning = false, bool isFunctionRelated = false)
        {
            // The null msg routes to the (string, Exception, ...) overload, which traces ex by
            // itself. silent turns off both the debug dialog and the message box, and the box
            // appears only in interactive sessions.
            TraceAndReportError(null, ex, assert, debugMsg && !silent);
            if (showMessageBox && !silent && GlobalConfig.UserInteractive)
                DisplayError((IWindow)null, ex);
        }

        public static void TraceAndReportError(string msg)
        {
            // The created exception was never thrown, so its StackTrace is null and the trace
            // carries only the message.
            TraceAndReportError(msg, new Exception(msg));
        }

        /// <remarks>
        /// The trace always goes to the log file, so writeToLogfile changes nothing.
        /// </remarks>
        public static void TraceAndReportError(string msg, Exception ex, TimeSpanErrorReporting tser, bool assert = true, bool debugMsg = true, bool writeToLogfile = true)
        {
            // While tser reports that its span has not elapsed, the call returns at once, so
            // nothing is traced or reported.
            if (tser != null && !tser.IsElapsed())
                return;

            TraceAndReportError(msg, ex, assert, debugMsg);
        }

        public static void TraceAndReportError(string msg, Exception ex, bool assert = true, bool debugMsg = true, bool silent = false)
        {
            if (silent)
                debugMsg = false;
         
                // Tracing always passes true for assert, so this method's assert parameter only
                // gates the debug dialog below.
                if (string.IsNullOrEmpty(msg))
                    TraceError(ex, true);
                else
                    TraceError(msg, ex, true);
         

            // The debug dialog needs all five at once: debug features, an interactive session, no
            // active suspension, debugMsg and assert.
            if (GlobalConfig.DebugFeatures && GlobalConfig.UserInteractive && s_suspendedDisplayDebugErrors <= 0 && debugMsg && assert)
            {
                // Deferred actions are suspended while the dialog is up, and the finally block
                // resumes them even if showing the dialog throws.
                DeferrerHelper.BeginSuspendActions();
                try
                {
                    var debugMsgStr = "Interne DEBUG Meldung!: ";
                    if (!string.IsNullOrEmpty(msg)) debugMsgStr += msg;
                    DisplayError(null, ex, debugMsgStr);
                }
                finally
                {
                    DeferrerHelper.EndSuspendActions();
                }
            }

            try
            {
                // First access here builds the switch; when the switch is off, the method ends
                // after tracing. Failures while building or sending the report are traced instead
                // of reaching the caller.
                if (!SendErrorReports.Value.Value)
                {
                    return;
                }

                string errText;
                string errInfo;
                // Without msg, the exception's own message becomes the report title.
                GetExceptionInfo(string.IsNullOrEmpty(msg) ? ex.Message : msg, ex, null, out errText, out errInfo);
                SendErrorReport(null, ex, GlobalConfig.Application.VersionString, errText, errInfo);
            }
            catch (Exception e)
            {
                // Resolves to the (string msg, Exception exc, bool assert) extension overload.
                TraceError("SendErrorReport", e, assert);
            }
        }

        public static event GenerateErrorReportEventHandler GenerateErrorReport;
        public static void SendErrorReport(object sender, Exception exception, string versionString, string title, string exceptionText)
        {
            try
            {
                // Exceptions thrown by subscribers are swallowed, so sending a report never throws
                // to the caller.
                if (GenerateErrorReport != null)
                    GenerateErrorReport(sender, new GenerateErrorReportEventArgs(exception, versionString, title, exceptionText));
            }
            catch
            {
                // nie!
            }
        }

        /// <summary>
        /// errText is what the user sees: the title, then the display string of
        /// GetPreferedException's pick. errInfo is the full report: header, version, an identifying
        /// line, system and culture lines, the title and display string, each exception of the
        /// chain with its type, message and stack trace, then the extra exceptions and a separator.
        /// </summary>
        public static void GetExceptionInfo(string title, Exception exception, Exception[] exceptions, out string errText, out string errInfo, bool dialogShowing = false)
        {
            System.Text.StringBuilder errorTextBuilder = new System.Text.StringBuilder();
            System.Text.StringBuilder errorInfoBuilder = new System.Text.StringBuilder();
            if (!string.IsNullOrEmpty(title))
            {
                errorTextBuilder.AppendLine(title);
                errorTextBuilder.AppendLine();
            }
            Exception currentException = exception;
            errorInfoBuilder.AppendLine(Resources.ErrorReportHeader);
            if (!string.IsNullOrEmpty(GlobalConfig.Application.VersionString)) errorInfoBuilder.AppendLine(GlobalConfig.Application.VersionString);
            long virtualMemory = 0L;
            long workingSet = 0L;
            // Each environment probe has its own try, so a failing probe leaves its default (0 or
            // an empty string) instead of stopping the report.
            try
            {
                Process currentProcess = Process.GetCurrentProcess();
                virtualMemory = currentProcess.VirtualMemorySize64;
                workingSet = currentProcess.WorkingSet64;
            }
            catch
            {
            }
            string timestamp = string.Empty;
            try
            {
                timestamp = DateTimeOffset.Now.ToString("yyyy-MM-ddTHH:mm:sszzz");
            }
            catch
            {
            }
            string uiCulture = string.Empty;
            string culture = string.Empty;
            try
            {
                uiCulture = CultureInfo.CurrentUICulture.DisplayName;
            }
            catch
            {
            }
            try
            {
                culture = CultureInfo.CurrentCulture.DisplayName;
            }
            catch
            {
            }
            string dialogState = dialogShowing ? "visible" : "invisible";
            // Machine, domain and user names appear only as hex of string.GetHashCode. On runtimes
            // that randomize string hashing per process, these values differ between runs.
            errorInfoBuilder.AppendLine(string.Format(Resources.ErrorReportID, timestamp + "/" + Environment.MachineName.GetHashCode().ToString("X"), Environment.UserDomainName.GetHashCode().ToString("X"), Environment.UserName.GetHashCode().ToString("X")));
            errorInfoBuilder.AppendLine(string.Format(Resources.ErrorReportOSVersion, string.Format("{0} ({1})", Environment.OSVersion, Environment.Is64BitOperatingSystem ? "x64" : "x86")));
            // Integer division by 1048576 (1024 × 1024) gives whole megabytes; for example,
            // 157286400 bytes becomes 150.
            errorInfoBuilder.AppendLine(string.Format(Resources.ErrorReportWorkingset, workingSet / 1048576L, virtualMemory / 1048576L, Environment.ProcessorCount));
            errorInfoBuilder.AppendLine(string.Format(Resources.ErrorReportLanguage, uiCulture + "-" + culture + "-" + dialogState));
            errorInfoBuilder.AppendLine();
            if (!string.IsNullOrEmpty(title))
            {
                errorInfoBuilder.AppendLine(title);
                errorInfoBuilder.AppendLine();
            }
            if (exception != null)
            {
                Exception preferedException = GetPreferedException(exception);
                string userDisplayString = ConvertExceptionMessageToUserDisplayString(preferedException);
                errorTextBuilder.Append(userDisplayString);
                // An empty display string, such as the one returned when the allowed-type filter
                // rejects a chain, is left out of errInfo.
                if (!string.IsNullOrEmpty(userDisplayString))
                {
                    errorInfoBuilder.AppendLine(userDisplayString);
                    errorInfoBuilder.AppendLine();
                }
            }
            while (currentException != null)
            {
                errorInfoBuilder.AppendFormat("{0}: {1}", currentException.GetType(), currentException.Message);
                SystemException systemException = currentException as SystemException;
                // Only SystemException and its subclasses get an HResult line, written in
                // two's-complement hex, so -1 appears as FFFFFFFF.
                if (systemException != null) errorInfoBuilder.AppendFormat("\nHResult: {0}", systemException.HResult.ToString("X"));
                errorInfoBuilder.AppendLine();
                errorInfoBuilder.AppendLine("StackTrace:");
                errorInfoBuilder.AppendLine(currentException.StackTrace);
                errorInfoBuilder.AppendLine();
                currentException = currentException.InnerException;
                if (currentException != null) errorInfoBuilder.AppendLine("InnerException:");
            }
            if (exceptions != null)
            {
                try
                {
                    // Extra exceptions use the single-argument GetExceptionInfo format. If one
                    // fails part-way, what was already appended is kept and the rest are dropped.
                    foreach (Exception otherException in exceptions)
                        errorInfoBuilder.Append(GetExceptionInfo(otherException));
                }
                catch
                {
                }
                exceptions = null;
            }

            errorInfoBuilder.AppendLine("----------------------------------------------------------------------------------");
            errText = errorTextBuilder.ToString();
            errInfo = errorInfoBuilder.ToString();
        }

        public static string ConvertExceptionMessageToUserDisplayString(Exception exception)
        {
            var exceptionMessage = exception != null ? exception.Message : null;
            try
            {
                // With the filter on, a chain that contains no allowed type yields an empty
                // string. Any failure in the check falls through to normal message handling.
                if (UseOnlyAllowedExceptionTypeMessages && m_AllowedExceptionTypes != null)
                {
                    var typeFound = false;
                    foreach (var allowedType in m_AllowedExceptionTypes)
                    {
                        if (ContainsExceptionOfType(exception, allowedType))
                        {
                            typeFound = true;
                            break;
                        }
                    }

                    if (!typeFound)
                        return string.Empty;
                }
            }
            catch { }

            return ConvertExceptionMessageToUserDisplayString(exceptionMessage);
        }

        public static string ConvertExceptionMessageToUserDisplayString(string exceptionMessage)
        {
            try
            {
                // Applies only without debug features and only to messages longer than five
                // characters.
                if (!GlobalConfig.DebugFeatures && !string.IsNullOrEmpty(exceptionMessage) && exceptionMessage.Length > 5)
                {
                    int errorNo;
                    // If the first five characters parse as an integer, only the text up to the
                    // first space is kept and placed into the Fehlercode resource; for example,
                    // "12345 Disk error" passes "12345". int.TryParse also accepts a sign, so
                    // "-1234 x" qualifies too.
                    if (int.TryParse(exceptionMessage.Substring(0, 5), out errorNo))
                    {
                        int index = exceptionMessage.IndexOf(" ");
                        if (index > 0)
                            exceptionMessage = exceptionMessage.Substring(0, index);
                        exceptionMessage = string.Format(Resources.Fehlercode, exceptionMessage);
                    }
                    else
                    {
                        // Otherwise everything from the first "///" on is cut, so "Save
                        // failed///details" becomes "Save failed".
                        int index = exceptionMessage.IndexOf("///");
                        if (index > -1)
                            exceptionMessage = exceptionMessage.Substring(0, index);
                    }
                }
            }
            catch { }

            return exceptionMessage;
        }

        public static string EncryptErrorMessage(string msg)
        {
            try
            {
                // If encryption throws, the plain message followed by the exception text is
                // returned, so callers always get a string.
                return BriveVik.Common.Encryption.Helper.EncryptErrorMessage(msg);
            }
            catch (Exception e)
            {
                return string.Format("{0}\r\n{1}", msg, e);
            }
        }

        public static string DecryptErrorMessage(string msg)
        {
            // There is no fallback here; exceptions from decryption reach the caller.
            return BriveVik.Common.Encryption.Helper.DecryptErrorMessage(msg);
        }
    }
}
