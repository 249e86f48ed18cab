/*
 * Resolves labeling tags for the points of a point structure. ExpandTags maps each tag to an
 * entity name from the layer, to the point's key, or to the point's name. The name is read by
 * turning the key into an index and fetching that element's data. Macro translation is delegated
 * to the shared translator in BaseMacroSupport.
 */
using System.Collections.Generic;
using BriveVik.Data.Matching;
using BriveVik.Data.Matching.Tags;
using BriveVik.Maps.Aggregation.Layer.PointStructures;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Layer.MacroSupport
{
    /// <summary>
    /// Makros der Layer einer Punktstruktur: Schlüssel und Name des Punktes sowie die Entitätsnamen.
    /// </summary>
    public class PointStructureMacroSupport : IMacroTranslation
    {
        /// <summary>
        /// May be null. In that case only the two entity-name macros resolve.
        /// </summary>
        readonly PointStructureBase m_structure;

        public PointStructureMacroSupport(PointStructureBase structure)
        {
            m_structure = structure;
        }

        public IEnumerable<string> GetPredefinedMacros()
        {
            return BaseMacroSupport.GetPredefinedMacros();
        }

        /// <summary>
        /// Builds one result per tag, in input order, eagerly into a list.
        /// </summary>
        public IEnumerable<TagValuePair> ExpandTags(PointStructureLogicalLayer layer, object key, IEnumerable<Tag> tags)
        {
            var list = new List<TagValuePair>();
            foreach (Tag tag in tags)
                list.Add(ExpandTag(layer, key, tag));
            return list;
        }

        TagValuePair ExpandTag(PointStructureLogicalLayer layer, object key, Tag tag)
        {
            string macroName = tag.ColumnName;
            // The entity macros need no key or structure, so they are checked before the null
            // guard.
            if (macroName == BaseMacroSupport.MacroEntitySingular)
                return new TagValuePair(tag, layer.GetEntityName(EntityNameArgs.Singular));
            if (macroName == BaseMacroSupport.MacroEntityPlural)
                return new TagValuePair(tag, layer.GetEntityName(EntityNameArgs.Plural));
            // Key-dependent macros cannot resolve without a key and a structure, so they become an
            // error result.
            if (key == null || m_structure == null)
                return TagValuePair.CreateErrorResult(tag);
            // The key is returned unformatted, as the raw object.
            if (macroName == BaseMacroSupport.MacroSchluessel)
                return new TagValuePair(tag, key);
            if (macroName == BaseMacroSupport.MacroStandardbeschriftung || macroName == BaseMacroSupport.MacroBeschriftung)
            {
                // The lookup takes two steps: the key is turned into an index, and the index
                // selects the element data.
                var ed = m_structure.GetElementData(m_structure.KeyToIndex(key));
                // If no element data comes back for that index, the tag is reported as an error
                // rather than dereferencing null.
                if (ed == null)
                    return TagValuePair.CreateErrorResult(tag);
                // A point with no name is labeled by its key as text. For example, Name "" and Key
                // 42 give "42". A set name such as "Nord" is used as it is.
                return new TagValuePair(tag, string.IsNullOrEmpty(ed.Name) ? System.Convert.ToString(ed.Key) : ed.Name);
            }
            // Unknown macro names produce an error result.
            return TagValuePair.CreateErrorResult(tag);
        }

        #region IMacroTranslation

        /// <summary>
        /// Forwards to the shared translator, so point layers and district layers use identical
        /// macro texts.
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
