using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;

namespace BriveVik.Common.Conversion
{
    using TypeConverter = System.ComponentModel.TypeConverter;
    /// <summary>
    /// Tolerant conversions. Failures give false, null or 0 instead of exceptions.
    /// </summary>
    public static class LTConvert
    {
        /// <summary>
        ///  Konvertiert das Objekt in einen double-Wert
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns>false falls die Konvertierung fehlschlägt.</returns>
        [DebuggerHidden]
        public static bool TryToDouble(object obj, out double d)
        {
            return TryToDouble(obj, CultureInfo.CurrentCulture, out d);
        }

        [DebuggerHidden]
        public static bool TryToDouble(object obj, CultureInfo culture, out double d)
        {
            // Every failure path leaves d at 0.
            d = 0;

            if (obj == null || obj is DBNull)
            {
                return false;
            }

            try
            {
                if (obj is string)
                {
                    // Strings are parsed with these number styles, so currency symbols and
                    // parentheses are rejected. Under de-DE, "1.234,5" gives 1234.5.
                    if (!double.TryParse((string)obj,
                                        NumberStyles.AllowDecimalPoint |
                                        NumberStyles.AllowExponent |
                                        NumberStyles.AllowLeadingSign |
                                        NumberStyles.AllowLeadingWhite |
                                        NumberStyles.AllowThousands |
                                        NumberStyles.AllowTrailingWhite,
                                        culture, out d))
                    {
                        return false;
                    }
                }
                else
                {
                    // Other IConvertible values go through Convert. Non-convertible values throw,
                    // and the catch turns that into false.
                    d = Convert.ToDouble(obj, culture);
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        public static bool TryToFiniteDouble(this object obj, out double d)
        {
            return TryToFiniteDouble(obj, CultureInfo.CurrentCulture, out d);
        }

        public static bool TryToFiniteDouble(object obj, CultureInfo culture, out double d)
        {
            if (!TryToDouble(obj, culture, out d))
            {
                return false;
            }
            // NaN and the infinities count as failure, and d is reset to 0.
            if (!System.MathEx.IsFinite(d))
            {
                d = 0;
                return false;
            }

            return true;
        }

        /// <summary>
        ///  Konvertiert das Objekt in einen double-Wert
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns>0.0 falls die Konvertierung fehlschlägt.</returns>
        public static double ToDoubleOrDefault(this object obj)
        {
            return ToDoubleOrDefault(obj, CultureInfo.CurrentCulture);
        }

        public static double ToDoubleOrDefault(object obj, CultureInfo culture)
        {
            // A failed conversion and a real 0 cannot be told apart from the return value.
            if (TryToDouble(obj, culture, out double d))
            {
                return d;
            }
            else
            {
                return 0;
            }
        }

        public static double ToFiniteDoubleOrDefault(object obj)
        {
            return ToFiniteDoubleOrDefault(obj, CultureInfo.CurrentCulture);
        }

        public static double ToFiniteDoubleOrDefault(object obj, CultureInfo culture)
        {
            var d = ToDoubleOrDefault(obj, culture);
            if (!System.MathEx.IsFinite(d))
            {
                return 0;
            }
            else
            {
                return d;
            }
        }

        /// <summary>
        /// Diese Funktion erfüllt die gleiche Aufgabe wie double.TryParse, nur daß automatisch nach allen möglichen Typen konvertiert wird, und so sichergestellt ist, daß verschiedene
        /// Zahlenformate keine Probleme bereiten. Allerdings funktioniert diese Funktion nur für IConvertible-Typen wie double, decimal, int, string, usw.
        /// </summary>
        /// <typeparam name="T">IConvertible</typeparam>
        /// <param name="obj">The obj.</param>
        /// <param name="d">The d.</param>
        [DebuggerHidden]
        public static bool TryConvert<T>(object obj, out T d) where T : IConvertible
        {
            // Uses Convert.ChangeType with the current culture. None of the checks in
            // DetectNonconvertible are applied here.
            d = default(T);
            try
            {
                d = (T)Convert.ChangeType(obj, typeof(T));
            }
            catch
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Rejects pairs that Convert would accept but that should not count as conversions. The
        /// first check dereferences obj, so a null obj must not reach here. TryChangeType filters
        /// null out first.
        /// </summary>
        private static bool DetectNonconvertible(object obj, Type t)
        {
            //siehe http://stackoverflow.com/questions/4170659/c-sharp-does-not-work-changetype-double-to-float
            //es gibt Fälle, in denen ChangeType das Objekt konvertiert, obwohl ich eine Konvertierung ablehne
            if (obj.GetType().IsArray && !t.IsArray)
            {
                return true;
            }
            //double -> int ist auch so ein Punkt
            if (t != typeof(double) && t != typeof(float) && t != typeof(int))
            {
                return false;
            }

            //z.B. 30.12.2003
            if (obj != null && obj.GetType() == typeof(DateTime) && System.TypeExtensions.IsNumeric(t))
            {
                return true;
            }
            if (obj == null || obj.GetType() != typeof(string))
            {
                return false;
            }

            var s = (string)obj;

            // A string that starts with a character between 'A' and 'z' is refused for a numeric
            // target. That range also covers the characters '[' through '`'.
            if (s.Length > 0 && s[0] >= 'A' && s[0] <= 'z')
            {
                //'A' ist 0x41 'z' ist 0x7A
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gibt true zurück falls die Konvertierung gemeingefährlich ist.
        /// </summary>
        /// <param name="cnv">The CNV.</param>
        /// <param name="t">The t.</param>
        private static bool DetectNonconvertible(IConvertible cnv, Type t)
        {
            var codeValue = cnv.GetTypeCode();
            var sourceIsObject = (codeValue == TypeCode.Object);

            var codeType = Type.GetTypeCode(t);
            var targetIsObject = (codeType == TypeCode.Object);

            //aus negativen Zahlen kann man später keine Unsigned's mehr machen!
            switch (codeType)
            {
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                    // Only negative double, float and int sources are caught. Other signed sources
                    // pass on to ToType.
                    if (codeValue == TypeCode.Double)
                    {
                        if ((double)cnv < 0)
                        {
                            return true;
                        }
                    }
                    if (codeValue == TypeCode.Single)
                    {
                        if ((float)cnv < 0)
                        {
                            return true;
                        }
                    }
                    if (codeValue == TypeCode.Int32)
                    {
                        if ((int)cnv < 0)
                        {
                            return true;
                        }
                    }
                    break;
            }

            if (codeType == TypeCode.DateTime)
            {
                // Only strings and DateTime values may become DateTime.
                if (codeValue != TypeCode.String && codeValue != TypeCode.DateTime)
                {
                    return true;
                }
            }

            //In Altdaten ist die Brush mit einzelnen Farben abgelegt als double !!!
            if (cnv.GetType().FullName == "BriveVik.Common.Graphics.EditableBrush" && t == typeof(double))
            {
                return true;
            }

            // An empty string is refused for numeric targets instead of being read as 0.
            if (BriveVik.Common.ComponentModel.LTComponentHelper.IsNumericType(t) && codeValue == TypeCode.String && (string)(object)cnv == string.Empty)
            {
                return true;
            }


            // A primitive value is never converted into an object-typed target.
            if (!sourceIsObject && targetIsObject)
            {
                //zum Beispiel beim IImatrix-Type in IDBaseType
                return true;
            }

            return false;
        }

        /// <summary>
        /// Konvertiert das Objekt in den gegebenen Typ.
        /// 
        /// Diese Funktion ist eine Generalisierung der Convert-Funktionen, so daß nun zu allen Typen konvertiert werden kann.
        /// 
        /// Hierbei wird IConvertible.ToType verwendet.
        /// </summary>
        public static object TryChangeType(this object obj, Type t, out bool converted)
        {
            // Null counts as converted only for reference and nullable targets. For a non-nullable
            // value type the result is not converted.
            if (obj == null)
            {
                converted = !t.IsValueType || Nullable.GetUnderlyingType(t) != null;
                return null;
            }

            // A value that already fits is returned unchanged.
            if (t.IsAssignableFrom(obj.GetType()))
            {
                converted = true;
                return obj;
            }

            if (DetectNonconvertible(obj, t))
            {
                converted = false;
                return null;
            }

            try
            {
                // Resultat des Convert.ChangeType prüfen
                if (obj is IConvertible convSourceValue)
                {
                    if (DetectNonconvertible(convSourceValue, t))
                    {
                        converted = false;
                        return null;
                    }

                    // Wenn die Konvertierung funktioniert, dann diesen Wert zurückgeben
                    converted = true;
                    // The null format provider means ToType uses the current culture.
                    return convSourceValue.ToType(t, null);
                }
            }
            catch
            {
                // Im Falle einer Exception kann hier nichts mehr getan werden.
            }

            converted = false;

            return null;

        }

        /// <summary>
        /// Konvertiert das Objekt in den gewünschten Typ - im Fehlerfall wird NULL zurückgegeben.
        /// </summary>
        /// <returns>das konvertierte Objekt (alle Fehler führen zum Rückgabewert NULL)</returns>
        public static object ChangeTypeOrReturnNull(this object obj, Type t)
        {
            var objToConvert = TryChangeType(obj, t, out bool converted);

            // A successful conversion to null and a failure both give null.
            if (!converted)
            {
                return null;
            }
            return objToConvert;
        }

        /// <summary>
        /// Konvertiert das Objekt in den gewünschten Typ - im Fehlerfall wird NULL zurückgegeben.
        /// </summary>
        /// <param name="preserveDBNull">falls wahr, dann wird DBNull immer als DBNull zurückgeliefert</param>
        /// <returns>das konvertierte Objekt (alle Fehler führen zum Rückgabewert NULL)</returns>
        public static object ChangeTypeOrReturnNull(this object obj, Type t, bool preserveDBNull)
        {
            // Without preserveDBNull, DBNull goes through the usual conversion.
            if (obj is DBNull && preserveDBNull)
            {
                return obj;
            }
            return ChangeTypeOrReturnNull(obj, t);
        }

        public static object ChangeTypeOrReturnNull(this object obj, Type t, TypeConverter tc)
        {
            if (obj == null)
            {
                return null;
            }

            // The TypeConverter is only a fallback. It is also tried when the first conversion
            // succeeded with a null result.
            var o = ChangeTypeOrReturnNull(obj, t);

            if (o != null)
            {
                return o;
            }

            return TryConvertByTypeConverterTo(obj, t, tc);
        }

        private static object TryConvertByTypeConverterTo(object obj, Type t, TypeConverter tc)
        {
            try
            {
                if (tc != null && tc.CanConvertTo(t))
                {
                    // Converter errors are swallowed and give null.
                    return tc.ConvertTo(obj, t);
                }
            }
            catch
            {
            }

            return null;
        }

        public static object ChangeTypeOrReturnNull(this object obj, Type t, TypeConverter tc, bool preserveDBNull)
        {
            if (obj is DBNull && preserveDBNull)
            {
                return obj;
            }
            return ChangeTypeOrReturnNull(obj, t, tc);
        }
    }
}
