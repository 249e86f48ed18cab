/*
 * Translates macro names used in tag templates between their fixed macro form and the display text
 * (Klartext) of the current UI culture. Subclasses supply a parallel table: macro i pairs with
 * translation i in a given culture, plus the language the macros are written in. All lookups are
 * linear searches where the first match wins. When the UI language equals the macro language,
 * every method returns its input unchanged.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Collections.Generic;
using System.Threading;
using BriveVik.Data.Matching.Tags;


namespace BriveVik.Data.Matching
{

    public abstract class DefaultMacroTranslation : IMacroTranslation
    {
        protected abstract string GetMacroTwoLetterISOLanguageName();
        protected abstract int TranslatableMacroCount { get; }
        protected abstract string GetMacro(int n);
        protected abstract string GetTranslation(int n, CultureInfo ci);


        private static CultureInfo CurrentCulture
        {
            get { return Thread.CurrentThread.CurrentUICulture; }
        }


        /// <summary>
        /// Compares two-letter ISO language codes, so cultures such as de-DE and de-AT count as the
        /// same language.
        /// </summary>
        public bool NoTranslationRequired
        {
            get { return CurrentCulture.TwoLetterISOLanguageName == GetMacroTwoLetterISOLanguageName(); }
        }


        public string ConvertMacroToKlartext(string macro)
        {
            if (NoTranslationRequired) {
                return macro;
            }

            for (var i = 0; i < TranslatableMacroCount; i++) {
                if (GetMacro(i).Equals(macro)) {
                    return GetTranslation(i, CurrentCulture);
                }
            }

            // An unknown macro passes through unchanged, as does unknown text in
            // ConvertKlartextToMacro.
            return macro;
        }
        
        public string ConvertKlartextToMacro(string klartext)
        {
            if (NoTranslationRequired) {
                return klartext;
            }


            for (var i = 0; i < TranslatableMacroCount; i++) {
                if (object.Equals(GetTranslation(i, CurrentCulture), klartext)) {
                    return GetMacro(i);
                }
            }

            return klartext;
        }


        public string ResolveMacrosToKlartexts(string longText)
        {
            if (NoTranslationRequired) {
                return longText;
            }

            // Each matching tag gets its caption set to the translation; its column name stays the
            // macro. Empty translations are skipped, so such macros keep their plain form.
            List<Tag> tags = Tag.ParseTags(longText);

            foreach (Tag tg in tags) {
                for (int i = 0; i < TranslatableMacroCount; i++) {
                    string klartext = GetTranslation(i, CurrentCulture);
                    if (string.IsNullOrEmpty(klartext)) continue;

                    string macro = GetMacro(i);
                    if (tg.ColumnName == macro) {
                        tg.ColumnCaption = klartext;
                    }
                }

                // Replace swaps every occurrence of this tag's text, so repeated identical tags
                // are all rewritten in one pass.
                longText = longText.Replace(tg.TagText, tg.ToStringColumnName());
            }
            
            return longText;
        }

        public string ResolveKlartextsToMacros(string longText)
		{
            if (NoTranslationRequired) {
                return longText;
            }

			List<Tag> tags = Tag.ParseTags(longText);

            // Tags that require an aggregation mode are left exactly as written. For the others, a
            // column name equal to a translation is replaced by its macro.
            foreach (Tag tg in tags.Where(tg => tg.AggregationModeRequired != Tag.TriBool.True)) {
                for (int i = 0; i < TranslatableMacroCount; i++) {
                    string klartext = GetTranslation(i, CurrentCulture);
                    if (string.IsNullOrEmpty(klartext)) continue;

                    string macro = GetMacro(i);
                    if (tg.ColumnName == klartext) {
                        tg.ColumnName = macro;
                    }
                }

                longText = longText.Replace(tg.TagText, tg.ToStringColumnName());
            }
			
			return longText;
		}
    }
}
