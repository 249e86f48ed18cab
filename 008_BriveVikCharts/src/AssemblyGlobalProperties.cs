using System;
using System.Reflection.Emit;

using BriveVik.Charts.Properties;

namespace BriveVik.Charts {
    /// <summary>
    /// Gemeinsame Eigenschaften, um zur Laufzeit Änderungen an der Bibliothek vorzunehmen.
    /// </summary>
    public static class AssemblyGlobalProperties {
        /// <summary>
        /// Static ctor
        /// </summary>
        static AssemblyGlobalProperties() {
            // Defaults are set before the configured initializer runs, so values assigned by the
            // initializer are not overwritten.
            s_defAverageSize = 1;
            DefaultBarWidth = 0.2f;
            DefaultBarSpace = 0.01f;
            var x = Settings.Default;
            if (!string.IsNullOrEmpty(x.Initializer)) {
                // An unknown type name throws here, and true also allows a non-public
                // parameterless constructor. Any exception surfaces as TypeInitializationException
                // and leaves the class unusable.
                Activator.CreateInstance(
                    Type.GetType(x.Initializer, true)
                    , true);
            }
        }
        static float s_defAverageSize;
        /// <summary>
        /// Default-Mittlere Größe für Charts.
        /// </summary>
        public static float DefaultAverageSize {
            get { return AssemblyGlobalProperties.s_defAverageSize; }
            set {
                // Zero and negative sizes are rejected; the starting value is 1.
                if (value <= 0) { throw new ArgumentOutOfRangeException(""); }
                AssemblyGlobalProperties.s_defAverageSize = value;
            }
        }
        /// <summary>
        /// Default-Breite für Balken.
        /// </summary>
        public static float DefaultBarWidth;
        /// <summary>
        /// Default-Lücke zwischen den Balken.
        /// </summary>
        public static float DefaultBarSpace;

    }
}
