/*
 * Resolves labeling tags for the districts of an aggregation structure. ExpandTags maps each tag,
 * by its macro name, to a value: entity names come from the layer, and the key or the district
 * name comes from the structure. Translation between macro names and display text is delegated to
 * the shared translator in BaseMacroSupport.
 */
using System.Collections.Generic;
using BriveVik.Data.Matching;
using BriveVik.Data.Matching.Tags;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Layer.MacroSupport
{
    /// <summary>
    /// Makros der Distriktlayer einer <see cref="AggregationStructure"/>: Schlüssel und Name des Distrikts
    /// sowie die Entitätsnamen der Struktur.
    /// </summary>
    public class MacroSupport : IMacroTranslation
    {
        /// <summary>
        /// May be null. In that case only the two entity-name macros resolve, and every other tag
        /// yields an error result.
        /// </summary>
        readonly AggregationStructure m_structure;

        public MacroSupport(AggregationStructure structure)
        {
            m_structure = structure;
        }

        public IEnumerable<string> GetPredefinedMacros()
        {
            return BaseMacroSupport.GetPredefinedMacros();
        }

        /// <summary>
        /// Builds the whole list at once, with one result per input tag in the same order. A failed
        /// tag becomes an error entry instead of being skipped.
        /// </summary>
        public IEnumerable<TagValuePair> ExpandTags(AggregationBaseLayer layer, object key, IEnumerable<Tag> tags)
        {
            var list = new List<TagValuePair>();
            foreach (Tag tag in tags)
                list.Add(ExpandTag(layer, key, tag));
            return list;
        }

        TagValuePair ExpandTag(AggregationBaseLayer layer, object key, Tag tag)
        {
            string macroName = tag.ColumnName;
            // The entity macros are checked first because they need neither a key nor the
            // structure.
            if (macroName == BaseMacroSupport.MacroEntitySingular)
                return new TagValuePair(tag, layer.GetEntityName(EntityNameArgs.Singular));
            if (macroName == BaseMacroSupport.MacroEntityPlural)
                return new TagValuePair(tag, layer.GetEntityName(EntityNameArgs.Plural));
            // From here on every macro depends on the district, so a missing key or structure
            // turns it into an error result rather than an exception.
            if (key == null || m_structure == null)
                return TagValuePair.CreateErrorResult(tag);
            // The key is returned as the raw object, not formatted as text.
            if (macroName == BaseMacroSupport.MacroSchluessel)
                return new TagValuePair(tag, key);
            // Both label macros give the same value. For example, for key 5 the tag is paired with
            // the structure's name for aggregate 5.
            if (macroName == BaseMacroSupport.MacroStandardbeschriftung || macroName == BaseMacroSupport.MacroBeschriftung)
                return new TagValuePair(tag, m_structure.GetAggregateName(key));
            // Any unknown macro name yields an error result instead of throwing.
            return TagValuePair.CreateErrorResult(tag);
        }

        #region IMacroTranslation

        /// <summary>
        /// Each IMacroTranslation member forwards to the single shared translator, so all district
        /// layers translate macros the same way.
        /// </summary>
        public string ConvertMacroToKlartext(string macro)
        {
            return BaseMacroSupport.Translation.ConvertMacroToKlartext(macro);
        }

        public string ConvertKlartextToMacro(string klartext)
        {
            return BaseMacroSupport.Translation.ConvertKlartextToMacro(klartext);
        }

        public string ResolveMacrosToKlartexts(string longText)
        {
            return BaseMacroSupport.Translation.ResolveMacrosToKlartexts(longText);
        }

        public string ResolveKlartextsToMacros(string longText)
        {
            return BaseMacroSupport.Translation.ResolveKlartextsToMacros(longText);
        }

        #endregion
    }
}
