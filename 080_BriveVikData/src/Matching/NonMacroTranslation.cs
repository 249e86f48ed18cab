/*
 * Makes every macro its own translation, so all conversions return text equal to their input. The
 * macro list is copied once from the given macro support, and a null support leaves it empty.
 */
using System.Collections.Generic;
using System.Globalization;

namespace BriveVik.Data.Matching
{
    public class NonMacroTranslation : DefaultMacroTranslation
    {
        private List<string> PredefinedMacros = new List<string>();
        public NonMacroTranslation(IMacroSupport macroSupport)
        {
            MacroSupport = macroSupport;
            if (MacroSupport != null)
            {
                foreach (var pm in MacroSupport.PredefinedMacros)
                {
                    PredefinedMacros.Add(pm);
                }
            }
        }

        private IMacroSupport MacroSupport { get; set; }
        /// <summary>
        /// No culture's two-letter name is null, so NoTranslationRequired stays false and lookups
        /// still run, each matching a macro to itself.
        /// </summary>
        protected override string GetMacroTwoLetterISOLanguageName()
        {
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

        protected override string GetTranslation(int n, CultureInfo ci)
        {
            return GetMacro(n);
        }
    }
}
