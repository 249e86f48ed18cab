using System;
using BriveVik.Common.Logging;

namespace BriveVik.Classify
{
    /// <summary>
    /// Klasse, um String zu Double zu simulieren und umgekehrt. Wird benötigt, damit bei Merkmalswerteklassen
    /// Text-Werte übergeben werden können
    /// </summary>
    public class StringDblSim
    {
        /// <summary>
        /// Each character contributes (code / 256) times a factor that starts at STEP and shrinks
        /// tenfold per character. For example, "A" gives 65 / 256 * 100000 = 25390.625. Only the
        /// first 20 characters count.
        /// </summary>
        private const double STEP = 100000;
        /// <summary>
        /// Wandelt einen String über Char-Points in einer double um, die 'Power' ist unwichtig. Die 20 ist willkürlich.
        /// Durch sequentelles Dividieren von STEP
        /// </summary>
        /// <param name="s">Der zu konvertierende String</param>
        /// <returns>der konvertierte String, wobei nur die ersten 20 Zeichen werden kreuzweise in eine  </returns>
        public static double stringToDouble(string s)
        {
            double _stepped = STEP;
            double _d = 0;
            for (int i = 0; i < Math.Min(s.Length, 20); i++)
            {
                double _mult = ((double)s[i] / 256.0) * _stepped;
                _d += _mult;
                _stepped /= 10.0;
            }
            // Checks that the encoding reads back to the same string.
            TraceHelper.Assert(doubleToString(_d) == s);
            return _d;
        }
        /// <summary>
        /// Wandelt eine simulierte Double in einen String um. Bricht beim ersten Punkt ab, wo der übersetzte Wert 0 ist, sodass
        /// keine Nullen hinten drangehängt werden.
        /// </summary>
        /// <param name="d">Die vorher von StringToDouble generierte 'double'</param>
        /// <returns>Der zurückgewonnene String</returns>
        public static string doubleToString(double d)
        {
            double stepped = STEP;
            string s = "";
            // Stops at 20 characters or as soon as nothing is left to decode, so no trailing
            // characters are appended.
            for (int i = 0; (d != 0) && i < 20; i++)
            {
                double dbl = Math.Floor(d / stepped * 256);
                s += ((char)dbl).ToString();
                d -= dbl / 256 * stepped;
                stepped /= 10.0;
            }
            return s;
        }
    }
}
