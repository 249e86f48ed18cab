/*
 * Attributes that attach syntax help text to methods and properties, in a neutral variant used for
 * a German UI and an English variant. The lookup helpers pick the variant matching the current UI
 * culture and fall back to the first one present, so a member with only one variant still shows
 * text. The Syntax and SyntaxParam pairs follow the same pattern.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;

namespace BriveVik.Data.Common.Scripting
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false)]
    public class SyntaxAttribute : Attribute
    {

        /// <summary>
        /// Protected so only the English subclass can choose a language; the public constructor
        /// always yields neutral.
        /// </summary>
        protected SyntaxAttribute(string syntax, Language lang)
        {
            Syntax = syntax;
            Language = lang;
        }

        public SyntaxAttribute(string syntax): this(syntax, Language.neutral)
        {
        }

        public string Syntax { get; set; }

        public Language Language { get; set; }


        public static Language GetLanguage()
        {
            // A German UI maps to the neutral text; any other UI language prefers English.
            if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de")
            {
                return Language.neutral;
            }
            return Language.en;
        }

        public static SyntaxAttribute GetSyntaxAttribute(IEnumerable attributes)
        {
            var lang = GetLanguage();

            // OfType also returns SyntaxEnAttribute instances since they derive from this class; a
            // member can carry one of each because AllowMultiple applies per attribute type.
            var result = attributes
                        .OfType<SyntaxAttribute>()
                        .Where(a => a.Language == lang)
                        .FirstOrDefault();


            if (result == null)
            {
                // No match for the UI language: take the first syntax attribute of any language,
                // or null if there is none.
                result = attributes
                         .OfType<SyntaxAttribute>()
                         .Select(a => a)
                         .FirstOrDefault();
            }

            return result;
        }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false)]
    public class SyntaxEnAttribute : SyntaxAttribute
    {

        public SyntaxEnAttribute(string syntax) : base(syntax, Language.en)
        {
        }

    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false)]
    public class SyntaxParamAttribute : Attribute
    {
        public SyntaxParamAttribute(string syntax): this(syntax, Language.neutral)
        {
        }

        protected SyntaxParamAttribute(string syntax, Language lang)
        {
            Syntax = syntax;
            Language = lang;
        }

        public string Syntax { get; set; }

        public Language Language { get; set; }


        public static SyntaxParamAttribute GetSyntaxParamAttribute(IEnumerable attributes)
        {
            // Same culture rule as SyntaxAttribute.GetLanguage, written inline.
            var lang = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de" ? Language.neutral : Language.en;

            var result = attributes
                        .OfType<SyntaxParamAttribute>()
                        .Where(a => a.Language == lang)
                        .FirstOrDefault();


            if (result == null)
            {
                result = attributes
                         .OfType<SyntaxParamAttribute>()
                         .Select(a => a)
                         .FirstOrDefault();
            }

            return result;
        }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false)]
    public class SyntaxParamEnAttribute : SyntaxParamAttribute
    {

        public SyntaxParamEnAttribute(string syntax) : base(syntax, Language.en)
        {
        }
    }

}
