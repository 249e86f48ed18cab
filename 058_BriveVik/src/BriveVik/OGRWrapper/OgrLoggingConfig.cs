using BriveVik.Common.Logging;
using System;
using System.Diagnostics;


namespace BriveVik.OGRWrapper
{
    /// <summary>
    /// Provides Logging functions for ogr interop calls
    /// </summary>
    public class OgrLoggingConfig
    {
        /// <summary>
        /// Read only by DebugWriteLine, so this flag has no effect on tracing, warnings or errors.
        /// </summary>
        private static bool _writeDebugOutput = false;

        /// <summary>
        /// Determines De ogrDataset should generate MessageBox Error if OGR produces an error.
        /// </summary>
        private static Boolean _ogrReportErrors = false;


        /// <summary>
        /// Gets or sets OgrReportErrors.
        /// Determines whether ogr-library should generate ogr-exceptions 
        /// corresponding to inherent library errors.
        /// Default is false.
        /// </summary>
        public static Boolean OgrReportErrors
        {
            get { return _ogrReportErrors; }
            set { _ogrReportErrors = value; }
        }


        public static void TraceVerbose(String information)
        {
            TraceHelper.TraceVerbose(information);
        }

        /// <summary>
        /// Gets or sets a value that shows if debug information are printed.
        /// </summary>

        public static bool WriteDebugOutput
        {
            get { return _writeDebugOutput; }
            set { _writeDebugOutput = value; }

        }


        //
        // zur Zeit nichts weiter als Debug.WriteLine(information).
        //
        [Conditional("_DEBUG")]
        public static void DebugWriteLine(String information)
        {
            // Because of the Conditional attribute, calls compiled without _DEBUG are dropped
            // together with their argument expressions. Only calls compiled with _DEBUG reach this
            // flag check.
            if (_writeDebugOutput)
            {
                Debug.WriteLine(information);
            }
        }


        public static void TraceInformation(String information)
        {
            Trace.TraceInformation(information);
        }


        public static void TraceWarning(String information)
        {
            Trace.TraceWarning(information);
        }


        public static void TraceError(String information)
        {
            Trace.TraceError(information);
            // The message is always traced first. Only when OgrReportErrors is true is it also
            // wrapped in an OGRException and handed to TraceHelper for reporting.
            if (OgrReportErrors)
            {
                OGRException ex = new OGRException(information);
                TraceHelper.TraceAndReportError(ex, true, true);

            }
        }

    }
}
