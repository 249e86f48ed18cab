namespace BriveVik.WindowlessComponents
{
    /// <summary>
    /// Klasse für Trace/Debugausgaben, die abgeschaltet werden connen.
    /// </summary>
    public static class WindowlessComponentTrace
    {
        static WindowlessComponentTrace()
        {
        }

        /// <summary>
        /// Schreibt eine formatierte Fehlermeldung aus. 
        /// </summary>
        /// <param name="s">Fehlermeldung</param>
        public static void TraceError(string s)
        {
#if TRACE
            System.Diagnostics.Trace.TraceError(s);
#endif
        }
        /// <summary>
        /// Schreibt eine formatierte Warnung aus. 
        /// </summary>
        /// <param name="s">Warnung</param>
        public static void TraceWarning(string s)
        {
#if TRACE
            System.Diagnostics.Trace.TraceWarning(s);
#endif
        }
        /// <summary>
        /// Erzeugt einen formatierten Informationeintrag. 
        /// </summary>
        /// <param name="s">Information</param>
        public static void TraceInformation(string s)
        {
#if TRACE
            System.Diagnostics.Trace.TraceInformation(s);
#endif
        }
    }
}
