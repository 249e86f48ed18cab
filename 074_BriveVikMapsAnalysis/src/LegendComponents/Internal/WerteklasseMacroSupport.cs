/*
 * Replaces from/to macros in a text with a Werteklasse's lower and upper bound. The German tokens
 * [von] and [bis] and the English tokens [from] and [to] are both accepted, and MacroFrom and
 * MacroTo pick the German tokens when the UI language is German.
 */
using System;
using System.Globalization;

using BriveVik.Classify;

namespace BriveVik.Maps.Analysis.LegendComponents.Internal {
    public class WerteklasseMacroSupport {
        /// <summary>
        /// Null becomes an empty string, so a missing bound removes the macro rather than failing.
        /// </summary>
        static string DefaultFormatter(object c) {
            if (c != null)
                return c.ToString();
            return string.Empty;
        }

        public static string MacroFrom {
            get {
                if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de")
                    return MacroFromDe;
                else
                    return MacroFromEn;
            }
        }

        public static string MacroTo {
            get {
                if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de")
                    return MacroToDe;
                else
                    return MacroToEn;
            }
        }

        public static string ResolveMacros(string s, Werteklasse wk, Func<Object, string> formatter) {
            // A null text, class or formatter returns s unchanged.
            if (s == null || wk == null || formatter == null)
                return s;
            // German tokens are turned into English ones first, so both spellings resolve: "[von]
            // – [bis]" with bounds 10 and 20 becomes "[from] – [to]" and then "10 – 20". The
            // matching is case-sensitive, so "[Von]" is left as it is.
            s = s.Replace(MacroFromDe, MacroFromEn);
            s = s.Replace(MacroToDe, MacroToEn);
            s = s.Replace(MacroFromEn, formatter(wk.von));
            s = s.Replace(MacroToEn, formatter(wk.bis));
            return s;
        }

        public static string ResolveMacros(string s, Werteklasse wk) {
            return ResolveMacros(s, wk, DefaultFormatter);
        }

        #region Macro
        /// <summary>
        /// These fields are public, static and writable; changing one changes both the properties
        /// and ResolveMacros.
        /// </summary>
        public static String MacroFromDe = "[von]";
        public static String MacroFromEn = "[from]";
        public static String MacroToDe = "[bis]";
        public static String MacroToEn = "[to]";
        #endregion Macro
    }
}
