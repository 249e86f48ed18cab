/*
 * Translates macro names to readable text for the current UI language and back, using a table of
 * macros and translations that a subclass supplies by index from 0 to TranslatableMacroCount - 1.
 * Each public method returns its input unchanged when the UI language matches the language the
 * macros are written in. Single values are looked up by linear search, with the first match
 * winning; in long texts each bracketed macro form is replaced in table order.
 */
using System.Globalization;
using System.Threading;

namespace BriveVik.Data.Matching
{
    public abstract class DefaultMacroTranslation : IMacroTranslation
    {
        protected abstract string GetMacroTwoLetterISOLanguageName();
        protected abstract int TranslatableMacroCount { get; }
        protected abstract string GetMacro(int n);
        protected abstract string GetTranslation(int n, CultureInfo ci);
        /// <summary>
        /// Read on every call from the calling thread, so results follow that thread's UI culture.
        /// </summary>
        private static CultureInfo CurrentCulture
        {
            get { return Thread.CurrentThread.CurrentUICulture; }
        }


        public bool NoTranslationRequired
        {
            get
            {
                return CurrentCulture.TwoLetterISOLanguageName == GetMacroTwoLetterISOLanguageName();
            }
        }

        public string ConvertMacroToKlartext(string macro)
        {
            if (NoTranslationRequired) return macro;
            for (int i = 0; i < TranslatableMacroCount; i++)
            {
                if (GetMacro(i).Equals(macro))
                {
                    return GetTranslation(i, CurrentCulture);
                }
            }
            return macro;
        }

        public string ConvertKlartextToMacro(string klartext)
        {
            if (NoTranslationRequired) return klartext;
            for (int i = 0; i < TranslatableMacroCount; i++)
            {
                // object.Equals tolerates a null translation instead of throwing.
                if (object.Equals(GetTranslation(i, CurrentCulture), klartext))
                {
                    return GetMacro(i);
                }
            }
            return klartext;
        }

        public string ResolveMacrosToKlartexts(string longText)
        {
            if(NoTranslationRequired) return longText;

            for(int i = 0; i < TranslatableMacroCount; i++)
            {
                var translateTo = GetTranslation(i, CurrentCulture);
                // Entries with no translation are skipped, so their macros stay as written.
                if(string.IsNullOrEmpty(translateTo)) continue;
                                                      
                // With macro "A" translated as "B", "[A]" becomes "[B]" and then "[A;A;]" becomes
                // "[B;B;]"; a bare A outside brackets is left alone. Later entries see text
                // already replaced by earlier ones.
                var translateLabel = string.Format("[{0}]", GetMacro(i));
                var translation = string.Format("[{0}]", translateTo);
                longText = longText.Replace(translateLabel, translation);

                translateLabel = string.Format("[{0};{0};]", GetMacro(i));
                translation = string.Format("[{0};{0};]", translateTo);
                longText = longText.Replace(translateLabel, translation);
            }
            return longText;
        }

        /// <summary>
        /// Reverses the "[X]" and "[X;X;]" forms produced by ResolveMacrosToKlartexts.
        /// </summary>
        public string ResolveKlartextsToMacros(string longText)
        {
            if (NoTranslationRequired) return longText;

            for (int i = 0; i < TranslatableMacroCount; i++)
            {
                var translateTo = GetTranslation(i, CurrentCulture);
                if (string.IsNullOrEmpty(translateTo)) continue;

                var translateLabel = string.Format("[{0}]", translateTo);
                var translation = string.Format("[{0}]", GetMacro(i));
                longText = longText.Replace(translateLabel, translation);

                translateLabel = string.Format("[{0};{0};]", translateTo);
                translation = string.Format("[{0};{0};]", GetMacro(i));
                longText = longText.Replace(translateLabel, translation);
            }

            return longText;
        }
    }
}
