/*
 * Defines the shared labeling macro names for structure layers, the default macro and the mapping
 * from predefined macro types to names. Both macro support classes draw on it. A single private
 * translator converts between the stored German macro names and display text. That translator
 * returns German text for a German culture and English text for any other culture.
 */
using System.Collections.Generic;
using System.Globalization;
using BriveVik.Data.Matching;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Layer.MacroSupport
{
    /// <summary>
    /// Die Beschriftungsmakros, die alle Strukturlayer (Distrikte und Punktstrukturen) anbieten:
    /// Standardbeschriftung, Schlüssel, Beschriftung und die Entitätsnamen der Struktur.
    /// </summary>
    public static class BaseMacroSupport
    {
        /// <summary>
        /// These constants are the exact names compared against Tag.ColumnName when tags are
        /// expanded, so renaming one changes which stored tags still resolve.
        /// </summary>
        public const string MacroStandardbeschriftung = "Standardbeschriftung";
        public const string MacroSchluessel = "Schlüssel";
        public const string MacroBeschriftung = "Beschriftung";
        public const string MacroEntitySingular = "EntitySingular";
        public const string MacroEntityPlural = "EntityPlural";

        /// <summary>
        /// One stateless instance is shared by every caller through Translation. Its only data are
        /// the static name arrays.
        /// </summary>
        static readonly MacroTranslation s_macroTranslation = new MacroTranslation();

        public static string DefaultMacro
        {
            get { return MacroStandardbeschriftung; }
        }

        /// <summary>
        /// A new list is built on each call, so a caller may change the result without affecting
        /// other callers.
        /// </summary>
        public static IEnumerable<string> GetPredefinedMacros()
        {
            return new List<string> { MacroStandardbeschriftung, MacroSchluessel, MacroBeschriftung, MacroEntitySingular, MacroEntityPlural };
        }

        /// <summary>
        /// Standardbeschriftung has no case here. It is reached only as DefaultMacro. Any type
        /// value without a case returns null.
        /// </summary>
        public static string GetPredefinedMacro(PredefinedMacroTypes pm)
        {
            switch (pm)
            {
                case PredefinedMacroTypes.AreaKey:
                    return MacroSchluessel;
                case PredefinedMacroTypes.AreaName:
                    return MacroBeschriftung;
                case PredefinedMacroTypes.EntitySingular:
                    return MacroEntitySingular;
                case PredefinedMacroTypes.EntityPlural:
                    return MacroEntityPlural;
            }
            return null;
        }

        internal static IMacroTranslation Translation
        {
            get { return s_macroTranslation; }
        }

        /// <summary>
        /// Only the first three macros are translatable. EntitySingular and EntityPlural are not in
        /// the arrays, so the overrides never translate them.
        /// </summary>
        class MacroTranslation : DefaultMacroTranslation
        {
            // beide Felder über den Index gepaart
            static readonly string[] predefMakros = new string[] { MacroStandardbeschriftung, MacroSchluessel, MacroBeschriftung };
            /// <summary>
            /// Index n in this array is the English form of predefMakros[n]. For example, index 1
            /// maps "Schlüssel" to "Key". Both arrays must keep the same length and order.
            /// </summary>
            static readonly string[] predefMakrosEN = new string[] { "DefaultLabeling", "Key", "Label" };

            protected override string GetMacroTwoLetterISOLanguageName()
            {
                // Macros are stored under their German names, so German is the source language of
                // the translation.
                return "de";
            }

            protected override int TranslatableMacroCount
            {
                get { return predefMakros.Length; }
            }

            protected override string GetMacro(int n)
            {
                // n must be below TranslatableMacroCount, which is 3. Any higher index throws.
                return predefMakros[n];
            }

            protected override string GetTranslation(int n, CultureInfo ci)
            {
                // Every culture other than German falls back to English. For example, a French
                // culture turns "Standardbeschriftung" into "DefaultLabeling".
                if (ci.TwoLetterISOLanguageName == "de")
                    return predefMakros[n];
                return predefMakrosEN[n];
            }
        }
    }
}
