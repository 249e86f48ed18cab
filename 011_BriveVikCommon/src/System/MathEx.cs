using BriveVik.Common.Conversion;
using System;
using System.Linq;

namespace System
{
    public static class MathEx
    {
        public static bool IsFinite(this float f) => !(float.IsNaN(f) || float.IsInfinity(f));

        public static float Clamp(this float value, float min, float max)
        {
            // With min > max the result is min; no check is made here, unlike ForceInto.
            return Math.Max(Math.Min(max, value), min);
        }

        public static double Clamp(this double value, double min, double max)
        {
            return Math.Max(Math.Min(max, value), min);
        }

        public static bool IsFinite(this double d) => !(double.IsNaN(d) || double.IsInfinity(d));

        /// <summary>
        /// Multipliziert Werte a und b über Zwischenresultat long, um so OverflowExceptions zu verhindern,
        /// und teilt in auf das durch den Parameter festgelegte Resultat, bei int32 im Resultat
        /// selber typecasting (fc_BCast)            
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="q"></param>
        /// <returns></returns>
        public static int MulDiv(int a, int b, int q)
        {
            // BigMul gives the full 64-bit product, so a*b cannot overflow before dividing.
            long erg = Math.BigMul(a, b);
            // Integer division truncates toward zero; q == 0 throws DivideByZeroException.
            long bdiv = erg / q;
            // The cast drops high bits if the quotient does not fit in int.
            int intDiv = (int)bdiv;
            return intDiv;
        }

        /// <summary>
        /// ändert einen Wert, so daß er die übergebene Anzahl signifikanter Stellen hat
        /// (effektiv glättet er den Wert)
        /// </summary>
        /// <param name="d"></param>
        /// <param name="relevantDigits"></param>
        /// <returns></returns>
        /// <remarks>
        /// Da Math.Round keine Aufrundungen machen kann (kaufmgemäß gerade
        /// Runden bei .5) und auch nur bis 15 Stellen hinter
        /// dem Komma nutze ich eine Implementierung (ist eine Kopie aus PivotIe, welche seinerseits
        /// eine Kopie aus dem Lyrikgenerator ist.05.05.08
        /// </remarks>
        public static double Glaetten(this double d, int relevantDigits)
        {
            if (d == 0)
                return d;
            // Order of magnitude, e.g. 1234.5 gives 4, 0.05 gives -1.
            int skalierungsexp = (int)Math.Ceiling(Math.Log10(Math.Abs(d)));
            // Math.Round allows at most 15 decimals; d=0.05 with 2 digits gives 3 decimals.
            if (-skalierungsexp + relevantDigits >= 0 && -skalierungsexp + relevantDigits <= 15)
                return Math.Round(d, -skalierungsexp + relevantDigits);

            // For d=123456, 2 digits: factor 10^4, giving 120000.
            var factor = Math.Pow(10, (double)(skalierungsexp - relevantDigits));
            var wert = Math.Round(d / factor) * factor;
            return wert;
        }

        /// <summary>
        /// Erzwinge, daß der Bereich in den vorgeschriebenen Bereich 
        /// </summary>
        /// <param name="d"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static double ForceInto(double d, double min, double max)
        {
            // Unlike Clamp, an inverted range throws.
            if (max < min)
                throw new ArgumentException("max < min");
            d = Math.Max(d, min);
            d = Math.Min(d, max);
            return d;
        }

        /// <summary>
        /// Erzwinge, daß der Bereich in den vorgeschriebenen Bereich 
        /// </summary>
        /// <param name="d"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static float ForceInto(float d, float min, float max)
        {
            if (max < min)
                throw new ArgumentException("max < min");
            d = Math.Max(d, min);
            d = Math.Min(d, max);
            return d;
        }

        /// <summary>
        /// Erzwinge, daß der Bereich in den vorgeschriebenen Bereich 
        /// </summary>
        /// <param name="d"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static int ForceInto(this int d, int min, int max)
        {
            if (max < min)
                throw new ArgumentException("max < min");
            d = Math.Max(d, min);
            d = Math.Min(d, max);
            return d;
        }

        /// <summary>
        /// Über das Minimum der Änderung in den übergebenen Werten wird diejenige
        /// Anzahl der relevanten Stellen zurückgegeben, die 
        /// </summary>
        /// <param name="werte"></param>
        /// <returns></returns>
        public static int GetRelevantDecimalsForDistinction(params double[] werte)
        {
            // Fewer than two values need no decimals.
            if (werte == null || werte.Length <= 1) return 0;
            int maxDigits = 0;
            // double.MinValue marks the first value; should the input contain it, that element is
            // also treated as first.
            double last = double.MinValue;
            foreach (double d in werte.OrderBy(_t => _t))
            {
                if (last == double.MinValue)
                {
                    last = d;
                    continue;
                }
                var diff = d - last;
                last = d;
                // Equal neighbours are ignored.
                if (diff != 0)
                {
                    int digits = 0;
                    // Differences of 1 or more need no decimals; e.g. diff 0.03 gives 2.
                    if (diff < 1) digits = (int)Math.Max(0, Math.Ceiling(-Math.Log10(diff)));
                    maxDigits = Math.Max(maxDigits, digits);
                }
            }
            return maxDigits;
        }

        /// <summary>
        /// Gleiche Funktionalität wie mit (möglicherweise) Math.Round, aber auch für
        /// werte der d kleiner Null gehen
        /// werte über 15 Stellen hinter dem Komma
        /// </summary>
        /// <param name="d"></param>
        /// <param name="nStellen"></param>
        /// <returns></returns>
        public static double GlaettenFix(double d, int nStellen)
        {
            if (d == 0)
                return d;
            // Math.Round accepts at most 15 decimals, so the range is limited to ±15.
            if (nStellen > 15)
                nStellen = 15;
            if (nStellen < -15)
                nStellen = -15;
            // A negative nStellen means decimals: -2 rounds to 2 decimal places.
            if (nStellen < 0)
                return Math.Round(d, -nStellen);

            // A positive nStellen rounds to tens, hundreds, etc.: 1234 with 2 gives 1200.
            var factor = Math.Pow(10, (double)(nStellen));
            var wert = Math.Round(d / factor) * factor;
            return wert;
        }

        /// <summary>
        /// Rundet einen Wert auf einen multiplen snapGrid, das von 0.0 weg gemäß arithmetischer
        /// Rundung (auf .5 immer aufrunden). Es wird jeder beliebige double-Wert akzeptiert.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="snapGrid"></param>
        /// <returns></returns>
        public static double Snap(double value, double snapGrid)
        {
            // A midpoint is rounded away from zero; snapGrid
            // 0 gives NaN.
            var result = Math.Round(value / snapGrid, MidpointRounding.AwayFromZero) * snapGrid;
            return result;
        }

        /// <summary>
        /// Rundet einen Wert auf einen multiplen snapGrid, das von 0.0 weg gemäß arithmetischer
        /// Rundung (auf .5 immer aufrunden), erzwingt ein Ergebnis im Bereich min...max. Es wird jeder beliebige double-Wert akzeptiert.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="snapGrid"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static double Snap(double value, double snapGrid, double min, double max)
        {
            var result = Snap(value, snapGrid);
            // Throws if max < min.
            result = MathEx.ForceInto(result, min, max);
            return result;
        }

        /// <summary>
        /// Gibt die Zahl zurück, die vom Glanz her am ehesten einem "Geldscheinwert" entspricht,
        /// und näher an Math.Round als an Math.Ceiling oder Math.Floor liegt. Es werden auch
        /// negative Argumente akzeptiert.
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static int GetNearestMoneySystemNumber(double d)
        {
            if (d == 0)
                return 0;
            int factor = (d < 0) ? -1 : +1;
            d = Math.Abs(d);
            var factors = new double[] { 1, 0.5, 0.2, 0.1 };
            // Smallest power of ten at or above d, e.g. 37 gives 100; candidates are 100, 50,
            // 20 and 10, and 50 is nearest.
            var testBaseD = Math.Pow(10, Math.Ceiling(Math.Log10(d)));
            // Finde von den  Werten [0] = testBase*1 , [1] = testBase*0.5 , [2] = testBase*0.2 , [3] = testBase*0.1
            // denjenigen, bei dem |d - wert| am kleinsten ist
            var ret = factor * (int)factors.Select(_v => testBaseD * _v).WhereMin(_w => Math.Abs(d - _w));                        
            return ret;
        }

        /// <summary>
        /// Rechnet einen int wert aus, welche 2 hoch x ist. 1 bei exponent 0, int.MaxValue bei exponent > 31,
        /// int.MinValue bei negativem exponent
        /// </summary>
        /// <param name="exp"></param>
        /// <returns></returns>
        public static int Pow2(int exp)
        {
            if (exp > 31)
                return int.MaxValue;
            // A negative exponent gives int.MinValue as an error marker, not a fraction.
            if (exp < 0)
                return int.MinValue;
            int result = 1;
            for (int i = 0; i < exp; i++)
            {
                // At exp 31 the bit reaches the sign, giving int.MinValue.
                result <<= 1;
            }
            return result;
        }
        /// <summary>
        /// Führt d in das Intervall d2..d1, als wäre es das Intervall s2..s1
        /// Es ist sowohl d1 < d2 wie auch d1 > erlaubt -
        /// beispielsweise, um eine Koordinate im Weltbereich -94...12342 in den Outputbereich 481...0
        /// zu transformieren
        /// </summary>
        /// <param name="d"></param>
        /// <param name="s1"></param>
        /// <param name="s2"></param>
        /// <param name="d1"></param>
        /// <param name="d2"></param>
        /// <returns></returns>
        public static double MapIntervalToInterval(double d, double s1, double s2, double d1, double d2)
        {
            // s1 == s2 divides by zero. Example: d=5 in 0..10 mapped to 100..0 gives 50.
            return d1 + ((d - s1) / (s2 - s1)) * (d2 - d1);
        }

    }
}
