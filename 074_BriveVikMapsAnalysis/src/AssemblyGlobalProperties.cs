/*
 * Holds assembly-wide switches and, on first use of the class, creates an optional initializer
 * object whose type name comes from the application settings.
 */
using BriveVik.Maps.Analysis.Properties;
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace BriveVik.Maps.Analysis
{
    /// <summary>
    /// Globale Steuerwerte für die Assembly
    /// </summary>
    public static class AssemblyGlobalProperties
    {
        /// <summary>
        /// With throwOnError true, a name that cannot be resolved fails here and surfaces as a
        /// TypeInitializationException; nonPublic true also allows a non-public constructor.
        /// </summary>
        static AssemblyGlobalProperties()
        {
            string sIntializer = Settings.Default.Initializer;
            if (string.IsNullOrEmpty(sIntializer) == false)
                Activator.CreateInstance(Type.GetType(sIntializer, true), true);
        }

        /// <summary>
        /// The body is empty; calling it forces the static constructor to run, and with it the
        /// configured initializer.
        /// </summary>
        internal static void Initialize()
        {
        }
        /// <summary>
        /// Soll eine parallele Berechnung in Analysen erlaubt werden?
        /// </summary>
        public static bool AllowThreadedCalculations
        {
            get { return _allowThreadedCalculations; }
            set { _allowThreadedCalculations = value; }
        }

        #region Private attributes

        private static bool _allowThreadedCalculations = true;

        #endregion
    }
}
