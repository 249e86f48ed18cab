/*
 * Turns WellKnownMacroParts flag values into the macro text of legend class labels: German names
 * when the UI language is German, English names otherwise. It also produces readable text for
 * display. A combined value is first split into single members by EnumWellKnownMacroSingleParts;
 * each member is mapped by SinglePartToMacroDe or SinglePartToMacroEn, and the pieces are joined.
 * ReplacePart and ContainsMacro search for both spellings, so labels written under either UI
 * language still match. ChangeMacroForRestklasse swaps class-boundary macros for label macros, and
 * UsesStatistics checks labels against the statistics-dependent macros.
 */
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;



namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Scripting.Editors
    {
    public static class WellKnownMacroPartsExtensions
        {
        /// <summary>
        /// KeinText is yielded alone and skipped otherwise, so it never mixes with other parts.
        /// Every other distinct member whose bits all lie within wp is yielded, in the ascending
        /// order Enum.GetValues gives. Combined members whose bits fit are therefore yielded too.
        /// </summary>
        private static IEnumerable<WellKnownMacroParts> EnumWellKnownMacroSingleParts(WellKnownMacroParts wp)
            {
            if (wp == WellKnownMacroParts.KeinText)
                {
                yield return wp;
                yield break;
                }

            var values = Enum.GetValues(typeof(WellKnownMacroParts));
            // Members with other names for one value stand once.
            foreach (WellKnownMacroParts wp2 in values.Cast<WellKnownMacroParts>().Distinct())
                {
                if (wp2 == WellKnownMacroParts.KeinText) continue;
                if ((wp & wp2) == wp2)
                    {
                    yield return wp2;
                    }
                }
            }

        /// <summary>
        /// Example: ShowBezeichnungen combined with ShowBelegung under an English UI gives {Label}
        /// and {Count}, joined by "|" in enum value order. KeinText alone maps to the empty string.
        /// </summary>
        public static string ToMacro(this WellKnownMacroParts wp)
            {
            var sb = new StringBuilder();
            foreach (WellKnownMacroParts wp2 in EnumWellKnownMacroSingleParts(wp))
                {
                string s = SinglePartToMacro(wp2);
                // Combined members (e.g. ShowSingleLabel) give no macro of their own; their bits stand singly.
                if (s != null)
                    sb.AppendWithSeparator(s, "|");
                }
            return sb.ToString();
            }

        /// <summary>
        /// The language is chosen per call from the current thread's UI culture, so the same value
        /// gives different text on threads with different cultures.
        /// </summary>
        public static string SinglePartToMacro(WellKnownMacroParts wp)
            {
            var sb = new StringBuilder();
            if (Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName.ToLower() == "de")
                return SinglePartToMacroDe(wp);
            else
                return SinglePartToMacroEn(wp);
            }

        public static string PutParanthesis(string property)
            {
            return $"({property})";
            }

        /// <summary>
        /// The doubled braces escape to literal braces: "Sum" becomes "{Sum}".
        /// </summary>
        public static string PutBrackets(string property)
            {
            return $"{{{property}}}";
            }

        static string GetBetweenFuncMacro(string betweenFunc)
            {
            return betweenFunc ?? string.Empty;
            }

        /// <summary>
        /// Builds a call of the given function name with the three texts quoted and separated by
        /// commas, as in F("a","b","c").
        /// </summary>
        static string GetBetweenFuncMacro(string betweenFunc, string textAToB, string textBelowB, string textAboveA)
            {
            return $"{betweenFunc}(\"{textAToB}\",\"{textBelowB}\",\"{textAboveA}\")";
            }

        /// <summary>
        /// Example: ("Summe", putParanthesis: true) gives ({Summe}). With putFormatPercent, the
        /// plain form is replaced by {CFormat(name,"0.0")}%, which is then wrapped in parentheses
        /// when putParanthesis is set, as in ({CFormat(SummeProzentual,"0.0")}%).
        /// </summary>
        static string GetMacroCore(string macroName, bool putParanthesis = false, bool putFormatPercent = false)
            {
            string value = PutBrackets(macroName);
            if (putFormatPercent)
                {
                value = PutBrackets($"CFormat({macroName},\"0.0\")") + "%";
                }
            if (putParanthesis)
                value = PutParanthesis(value);
            return value;
            }

        /// <summary>
        /// MusterAnfang and MusterEnde share one macro, so text cannot tell them apart, and
        /// ReplacePart on either replaces both. The class-boundary macros come from
        /// WerteklasseEntryContext with its German flag set.
        /// </summary>
        static string SinglePartToMacroDe(WellKnownMacroParts wp)
            {
            switch (wp)
                {
                case WellKnownMacroParts.KeinText:
                    return string.Empty;
                case WellKnownMacroParts.MusterAnfang:
                    return GetMacroCore("Muster"); // "{Muster}"
                case WellKnownMacroParts.MusterEnde:
                    return GetMacroCore("Muster"); // "{Muster}"
                case WellKnownMacroParts.ShowKlassengrenzen:
                    return WerteklasseEntryContext.GetKlassengrenzeMacro(WerteklasseEntryContext.KlassengrenzeModes.MultiLineLegendBuilder, true);
                case WellKnownMacroParts.ShowKlassengrenzen2:
                    return WerteklasseEntryContext.GetKlassengrenzeMacro(WerteklasseEntryContext.KlassengrenzeModes.Default, true);
                case WellKnownMacroParts.ShowBezeichnungen:
                    return GetMacroCore("Bezeichnung"); // "{Bezeichnung}"
                case WellKnownMacroParts.ShowBelegung:
                    return GetMacroCore("Anzahl"); // "{Anzahl}"
                case WellKnownMacroParts.ShowBelegungGeklammert:
                    return GetMacroCore("Anzahl", putParanthesis: true);
                case WellKnownMacroParts.ShowKlassensummeAbsolut:
                    return GetMacroCore("Summe"); // "{Summe}"
                case WellKnownMacroParts.ShowKlassensummeAbsolutGeklammert:
                    return GetMacroCore("Summe", putParanthesis: true);
                case WellKnownMacroParts.ShowKlassensummeProzentual:
                    return GetMacroCore("SummeProzentual", putParanthesis: true); // "({SummeProzentual})"
                case WellKnownMacroParts.ShowKlassensummeProzentualGeklammert:
                    return GetMacroCore("SummeProzentual", putParanthesis: true, putFormatPercent: true);
                case WellKnownMacroParts.Von:
                    return GetMacroCore("VonText"); // "{VonText}"
                case WellKnownMacroParts.Zwischentext:
                    return GetMacroCore("ZwischenText"); // "{ZwischenText}"
                case WellKnownMacroParts.Bis:
                    return GetMacroCore("BisText"); // "{BisText}"
                // Unknown or combined values give null, which ReplacePart and ContainsMacro skip.
                default:
                    return null;
                }
            }

        /// <summary>
        /// Three brace-wrapped names as three "|"-separated columns, e.g. {a}|{b}|{c}.
        /// </summary>
        static string Get3Cols(string rawName1, string rawName2, string rawName3)
            {
            return PutBrackets(rawName1) + "|" + PutBrackets(rawName2) + "|" + PutBrackets(rawName3);
            }

        /// <summary>
        /// English counterpart of SinglePartToMacroDe. Each case must stay aligned with the German
        /// one, since ReplacePart and ContainsMacro try both spellings for the same part.
        /// </summary>
        static string SinglePartToMacroEn(WellKnownMacroParts wp)
            {
            switch (wp)
                {
                case WellKnownMacroParts.KeinText:
                    return string.Empty;
                case WellKnownMacroParts.MusterAnfang:
                    return GetMacroCore("Patch"); // "{Patch}"
                case WellKnownMacroParts.MusterEnde:
                    return GetMacroCore("Patch"); // "{Patch}"
                case WellKnownMacroParts.ShowKlassengrenzen:
                    return WerteklasseEntryContext.GetKlassengrenzeMacro(WerteklasseEntryContext.KlassengrenzeModes.MultiLineLegendBuilder, false);
                case WellKnownMacroParts.ShowKlassengrenzen2:
                    return WerteklasseEntryContext.GetKlassengrenzeMacro(WerteklasseEntryContext.KlassengrenzeModes.Default, false);
                case WellKnownMacroParts.ShowBezeichnungen:
                    return GetMacroCore("Label"); // "{Label}"
                case WellKnownMacroParts.ShowBelegung:
                    return GetMacroCore("Count"); // "{Count}"
                case WellKnownMacroParts.ShowBelegungGeklammert:
                    return GetMacroCore("Count", putParanthesis: true);
                case WellKnownMacroParts.ShowKlassensummeAbsolut:
                    return GetMacroCore("Sum"); // "{Sum}"
                case WellKnownMacroParts.ShowKlassensummeAbsolutGeklammert:
                    return GetMacroCore("Sum", putParanthesis: true);
                case WellKnownMacroParts.ShowKlassensummeProzentual:
                    return GetMacroCore("SumPercental", putParanthesis: true); // "({SumPercental})"
                case WellKnownMacroParts.ShowKlassensummeProzentualGeklammert:
                    return GetMacroCore("SumPercental", putParanthesis: true, putFormatPercent: true);
                case WellKnownMacroParts.Von:
                    return GetMacroCore("FromText"); // "{FromText}"
                case WellKnownMacroParts.Zwischentext:
                    return GetMacroCore("BetweenText"); // "{BetweenText}"
                case WellKnownMacroParts.Bis:
                    return GetMacroCore("ToText"); // "{ToText}"
                default:
                    return null;
                }
            }

        /// <summary>
        /// Joins the readable names with spaces. Parts whose bracketed and plain forms share one
        /// resource text, such as ShowBelegung and ShowBelegungGeklammert, read the same.
        /// </summary>
        public static string ToKlartext(this WellKnownMacroParts wp)
            {
            var sb = new StringBuilder();
            foreach (WellKnownMacroParts wp2 in EnumWellKnownMacroSingleParts(wp))
                {
                string s = SinglePartToKlartext(wp2);
                sb.AppendWithSeparator(s, " ");
                }
            return sb.ToString();
            }

        /// <summary>
        /// Maps each single part to a resource text; unknown or combined values give null.
        /// </summary>
        static string SinglePartToKlartext(WellKnownMacroParts wp)
            {
            switch (wp)
                {
                case WellKnownMacroParts.MusterAnfang:
                case WellKnownMacroParts.MusterEnde:
                    return Scripting_Resources.P_PatchShape;
                case WellKnownMacroParts.KeinText:
                    return LegendBuilders_Resources.KeinText;
                case WellKnownMacroParts.ShowKlassengrenzen:
                case WellKnownMacroParts.ShowKlassengrenzen2:
                    return Scripting_Resources.P_Klassengrenze;
                case WellKnownMacroParts.ShowBezeichnungen:
                    return Scripting_Resources.P_Label;
                case WellKnownMacroParts.ShowBelegung:
                case WellKnownMacroParts.ShowBelegungGeklammert:
                    return Scripting_Resources.P_Count;
                case WellKnownMacroParts.ShowKlassensummeAbsolut:
                case WellKnownMacroParts.ShowKlassensummeAbsolutGeklammert:
                    return Scripting_Resources.P_Sum;
                case WellKnownMacroParts.ShowKlassensummeProzentual:
                case WellKnownMacroParts.ShowKlassensummeProzentualGeklammert:
                    return Scripting_Resources.P_SumPercentual;
                case WellKnownMacroParts.Von:
                    return Scripting_Resources.P_From;
                case WellKnownMacroParts.Bis:
                    return Scripting_Resources.P_To;
                case WellKnownMacroParts.Zwischentext:
                    return Scripting_Resources.P_BetweenText;
                default:
                    return null;
                }
            }

        /// <summary>
        /// Both spellings of wpSearch are replaced by wpReplace in the current UI language, so a
        /// label in either language ends up in the current one for that part; English is replaced
        /// first. A search part that maps to null or the empty string, such as KeinText, leaves the
        /// text unchanged. A replacement part that maps to null removes the matches, since
        /// string.Replace does that with a null new value.
        /// </summary>
        public static string ReplacePart(this string s, WellKnownMacroParts wpSearch, WellKnownMacroParts wpReplace)
            {
            if (s == null)
                return s;

            string searchEn = SinglePartToMacroEn(wpSearch);
            if (!string.IsNullOrEmpty(searchEn))
                s = s.Replace(searchEn, SinglePartToMacro(wpReplace));
            string searchDe = SinglePartToMacroDe(wpSearch);
            if (!string.IsNullOrEmpty(searchDe))
                s = s.Replace(searchDe, SinglePartToMacro(wpReplace));

            return s;
            }

        /// <summary>
        /// This is a plain substring test, so a part is also found inside a larger macro holding
        /// the same text, e.g. {Count} inside ({Count}).
        /// </summary>
        public static bool ContainsMacro(string s, WellKnownMacroParts wpSearch)
            {
            if (string.IsNullOrEmpty(s))
                return false;

            string searchEn = SinglePartToMacroEn(wpSearch);
            if (!string.IsNullOrEmpty(searchEn) && s.Contains(searchEn))
                {
                return true;
                }
            string searchDe = SinglePartToMacroDe(wpSearch);
            if (!string.IsNullOrEmpty(searchDe) && s.Contains(searchDe))
                {
                return true;
                }
            return false;
            }

        /// <summary>
        /// Replaces the multi-line class-boundary macro, in both spellings, with the English label
        /// macro, padded so the number of "|" columns stays the same. The assertion expects the
        /// boundary macro to have two more "|" separators than the label macro. Since {Label} has
        /// none, two hidden-by-span column macros are appended, each after a "|".
        /// </summary>
        public static string ChangeMacroForRestklasse(this string s)
            {
            if (string.IsNullOrEmpty(s))
                return s;

            string kgWertsklasse = SinglePartToMacroDe(WellKnownMacroParts.ShowKlassengrenzen);
            string kgWertsklasseEn = SinglePartToMacroEn(WellKnownMacroParts.ShowKlassengrenzen);
            string bezWertsklasse = SinglePartToMacroEn(WellKnownMacroParts.ShowBezeichnungen) ?? string.Empty;
            int countMacrosKlassengrenzen = kgWertsklasse.GetOccurenceCount("|");
            int countMacrosBezeichnung = bezWertsklasse.GetOccurenceCount("|");
            int countMacrosDiff = countMacrosKlassengrenzen - countMacrosBezeichnung;
            TraceHelper.Assert(countMacrosDiff == 2, false);

            for (int i = 0; i < countMacrosDiff; i++)
                {
                bezWertsklasse += "|" + BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations.Scripting.ColSpanSupport.GetHiddenBySpanMacro();
                }

            // German is replaced first; the English label macro is the replacement in both cases.
            string s1 = s.Replace(kgWertsklasse, bezWertsklasse);
            string s2 = s1.Replace(kgWertsklasseEn, bezWertsklasse);
            return s2;
            }

        /// <summary>
        /// Gibt an, ob eine Klassenbezeichnung von .SetStatistics abhängt.
        /// </summary>
        public static bool UsesStatistics(this string classLabel)
            {
            // Blank or whitespace labels never depend on statistics. Otherwise, any
            // statistics-dependent macro from WerteklasseEntryContext found as a substring makes
            // the label count as dependent.
            if (string.IsNullOrWhiteSpace(classLabel))
                {
                return false;
                }
            foreach (var macro in WerteklasseEntryContext.GetStatisticsDependentMacros())
                {
                if (classLabel.Contains(macro))
                    return true;
                }
            return false;
            }
        }
    }
