using System;
using System.Collections.Generic;
using System.Globalization;

namespace BriveVik.Projection
{
    /// <summary>
    /// Hilfsfunktionen für die Parameter eines Koordinatensystems (Schlüssel/Wert-Paare).
    /// </summary>
    internal static class SpatialReferenceHelper
    {
        /// <summary>
        /// Liefert den Wert in der Form, in der er in den Settings steht: ohne umgebende Leerzeichen (null bleibt null).
        /// </summary>
        public static string NormalizeParameterValue(string value)
        {
            return value == null ? null : value.Trim();
        }

        /// <summary>
        /// Entfernt den Parameter 'name', falls vorhanden und 'value' null oder gleich seinem Wert ist.
        /// </summary>
        public static void RemoveParam(IDictionary<string, string> ht, string name, object value)
        {
            Module1.RemoveParameterIfEqual(ht, name, value);
        }

        /// <summary>
        /// Entfernt die Parameter, die nur PROJ-Defaults wiederholen.
        /// </summary>
        public static void RemoveDefs(IDictionary<string, string> ht)
        {
            Module1.RemoveDefaultParameters(ht);
        }

        /// <summary>
        /// Liefert den Parameter als Zahl (Invariant-Kultur); fehlt er oder ist er keine Zahl, den Default.
        /// </summary>
        public static float GetParamAsFloat(IReadOnlyDictionary<string, string> settings, string name, float defaultValue)
        {
            string value;
            float result;
            if (settings == null || !settings.TryGetValue(name, out value) || value == null ||
                !float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result)) {
                return defaultValue;
            }

            return result;
        }

        /// <summary>
        /// Vergleicht zwei Parameterlisten exakt (Reihenfolge egal).
        /// </summary>
        public static bool EqualsHt(IReadOnlyDictionary<string, string> h1, IReadOnlyDictionary<string, string> h2)
        {
            return Module1.AreEqual(h1, h2);
        }
    }
}
