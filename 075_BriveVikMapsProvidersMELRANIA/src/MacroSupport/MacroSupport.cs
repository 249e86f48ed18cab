/*
 * Supplies the label macros of the MELRANIA area text layers and turns them into values.
 * GetPredefinedMacros and GetPredefinedMacro hand out the macro names. ExpandTags looks up the
 * element for a key once, then resolves each tag through InternalExpandTag by comparing the tag's
 * column name with those names. One shared MacroTranslation instance maps the first three macros
 * between their German names and English names.
 */
using System.Collections.Generic;
using System.Globalization;
using BriveVik.Data.Matching;
using BriveVik.Data.Matching.Tags;
using BriveVik.Maps.Providers.MELRANIA.Element;
using BriveVik.Maps.Providers.MELRANIA.Layer;

namespace BriveVik.Maps.Providers.MELRANIA.MacroSupport
{
    /// <summary>
    /// Label macros of the MELRANIA area text layers: the standard label, the key, the area name
    /// and the entity names of the layer.
    /// </summary>
    public static class MacroSupport
    {
        /// <summary>
        /// A macro matches only when a tag's ColumnName equals one of these strings exactly, so
        /// changing a value changes which tags resolve. The standard label is reached from outside
        /// only through DefaultMacro.
        /// </summary>
        private static string MacroStandardbeschriftung = "Standardbeschriftung";
        public static string MacroSchluessel = "Schlüssel";
        public static string MacroBeschriftung = "Beschriftung";
        public static string MacroEntitySingular = "EntitySingular";
        public static string MacroEntityPlural = "EntityPlural";

        private static MacroTranslation s_macroTranslation = new MacroTranslation();

        public static string DefaultMacro => MacroStandardbeschriftung;

        /// <summary>
        /// The macros every area text element offers; with bWithEntityNames also the entity
        /// names of the layer.
        /// </summary>
        public static IEnumerable<string> GetPredefinedMacros(bool bWithEntityNames)
        {
            // The standard label, key and name macros are always offered. The two entity macros
            // are added only when bWithEntityNames is set.
            var ml = new List<string> { MacroStandardbeschriftung, MacroSchluessel, MacroBeschriftung };
            if (bWithEntityNames)
            {
                ml.Add(MacroEntitySingular);
                ml.Add(MacroEntityPlural);
            }
            return ml;
        }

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
            // Any enum value without a case here, the standard label included, yields null.
            return null;
        }

        /// <summary>
        /// The values of the tags for the area text element with the key; a tag that cannot be
        /// resolved gets an error result.
        /// </summary>
        public static IEnumerable<TagValuePair> ExpandTags(MelraniaAreatextLayer layer, object key, IEnumerable<Tag> tags)
        {
            // The element is null when the layer yields nothing for the key, or something that is
            // not a MelraniaAreatextElement. It is looked up once and shared by all tags.
            var element = layer[key] as MelraniaAreatextElement;
            var list = new List<TagValuePair>();
            foreach (var tag in tags)
            {
                list.Add(InternalExpandTag(layer, element, key, tag));
            }
            return list;
        }

        private static TagValuePair InternalExpandTag(MelraniaAreatextLayer layer, MelraniaAreatextElement element, object key, Tag tag)
        {
            // The order of checks matters. The entity names and the key need no element, so they
            // resolve even when element is null. The key resolves only when it is non-null.
            // Example: the tag "Schlüssel" with a null key skips its branch, matches no later
            // branch, and gets an error result whether or not the element exists.
            var macroName = tag.ColumnName;
            if (macroName == MacroEntitySingular)
            {
                return new TagValuePair(tag, layer.GetEntityName(EntityNameArgs.Singular));
            }
            if (macroName == MacroEntityPlural)
            {
                return new TagValuePair(tag, layer.GetEntityName(EntityNameArgs.Plural));
            }
            if (macroName == MacroSchluessel && key != null)
            {
                return new TagValuePair(tag, key);
            }
            if (element == null)
            {
                return TagValuePair.CreateErrorResult(tag);
            }
            if (macroName == MacroStandardbeschriftung)
            {
                return new TagValuePair(tag, element.OriginalText);
            }
            if (macroName == MacroBeschriftung)
            {
                return new TagValuePair(tag, element.AreaName);
            }
            return TagValuePair.CreateErrorResult(tag);
        }

        public static IMacroTranslation GetMacroTranslation()
        {
            return s_macroTranslation;
        }

        private class MacroTranslation : DefaultMacroTranslation
        {
            /// <summary>
            /// The two arrays are parallel: index n picks the German name here and the English name
            /// at the same position. TranslatableMacroCount uses this array's length, so both
            /// arrays must stay the same length. The entity macros are not listed, so they are
            /// never translated.
            /// </summary>
            private static string[] predefMakros = new string[] { MacroStandardbeschriftung, MacroSchluessel, MacroBeschriftung };
            private static string[] predefMakrosEN = new string[] { "DefaultLabeling", "Key", "Label" };

            protected override string GetMacroTwoLetterISOLanguageName()
            {
                return "de";
            }

            protected override int TranslatableMacroCount => predefMakros.Length;

            protected override string GetMacro(int n)
            {
                return predefMakros[n];
            }

            protected override string GetTranslation(int n, CultureInfo ci)
            {
                // A culture whose two-letter code is "de" gets the German name. Every other
                // culture gets the English one.
                if (ci.TwoLetterISOLanguageName == "de")
                {
                    return GetMacro(n);
                }
                return predefMakrosEN[n];
            }
        }
    }
}
