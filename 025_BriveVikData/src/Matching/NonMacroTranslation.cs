/*
 * Macro translation for predefined macros that have no separate display text: every translation
 * equals the macro itself. The macro list is copied once from the IMacroSupport at construction,
 * so later changes to its PredefinedMacros are not seen.
 */
using System.Collections.Generic;
using BriveVik.Data.Matching.Tags;

namespace BriveVik.Data.Matching
{
    public class NonMacroTranslation : DefaultMacroTranslation
    {
        private List<string> PredefinedMacros = new List<string>();

        public NonMacroTranslation(IMacroSupport macroSupport)
        {
            MacroSupport = macroSupport;

            // A null macroSupport leaves the list empty, so every lookup returns its input.
            if (MacroSupport != null) 
                foreach (string str in MacroSupport.PredefinedMacros) 
                    PredefinedMacros.Add(str);
        }

        IMacroSupport MacroSupport { get; set; }

        protected override string GetMacroTwoLetterISOLanguageName()
        {
            // Null never equals a culture's two-letter code, so NoTranslationRequired is false and
            // the identity lookups always run.
            return null;
        }

        protected override int TranslatableMacroCount
        {
            get { return PredefinedMacros.Count; }
        }

        protected override string GetMacro(int n)
        {
            return PredefinedMacros[n];
        }

        protected override string GetTranslation(int n, System.Globalization.CultureInfo ci)
        {
            return GetMacro(n);
        }
    }
}
