/*
 * Lists the macros a shape layer offers and resolves macro tags to values for one feature.
 * ExpandTags and ResolveSingleTag each build a context holding layer, feature id and default text,
 * then pass every tag to InternalExpandTag. InternalExpandTag handles the special macro names
 * first, remaps the label macro to a concrete column name, and finally reads the named column from
 * the feature's data row. Any failure in that lookup becomes an error result rather than an
 * exception. A nested translation class maps the two predefined internal macro names to English
 * display names.
 */
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using BriveVik.Data.Matching;
using BriveVik.Data.Matching.Tags;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Maps.Providers.SHP.Layer.Data;

namespace BriveVik.Maps.Providers.SHP.MacroSupport
{
    public static class MacroSupport
    {
        private static CultureInfo CurrentCulture => Thread.CurrentThread.CurrentUICulture;

        /// <summary>
        /// These strings are the internal macro names that InternalExpandTag compares against, and
        /// MacroTranslation uses the first two as its untranslated forms, so changing a value
        /// changes both resolution and translation.
        /// </summary>
        private static string MacroStandardbeschriftung = "Standardbeschriftung";
        public static string MacroSchluessel = "Schlüssel";
        public static string MacroBeschriftung = "Beschriftung";
        public static string MacroEntitySingular = "EntitySingular";
        public static string MacroEntityPlural = "EntityPlural";

        /// <summary>
        /// The order is the default-label macro (text layers only), then the key macro, then every
        /// column name in table order; for a text layer with columns A and B the result is
        /// Standardbeschriftung, Schlüssel, A, B.
        /// </summary>
        public static IEnumerable<string> GetMacros(ShpLogicalLayer ll)
        {
            var columns = ll.FeatureDataTable.Columns;
            var ml = new List<string>();
            if (ll is TextLayer)
            {
                ml.Add(MacroStandardbeschriftung);
            }
            ml.Add(MacroSchluessel);
            foreach (DataColumn column in columns)
            {
                ml.Add(column.ColumnName);
            }
            return ml;
        }

        private static MacroTranslation s_macroTranslation = new MacroTranslation();

        public static string DefaultMacro => MacroStandardbeschriftung;

        /// <summary>
        /// Enum values not listed in the switch fall through to null.
        /// </summary>
        public static string GetPredefinedMacro(PredefinedMacroTypes pm)
        {
            switch (pm)
            {
                case PredefinedMacroTypes.pmKey:
                    return MacroSchluessel;
                case PredefinedMacroTypes.pmLabel:
                    return MacroBeschriftung;
                case PredefinedMacroTypes.pmEntitySingular:
                    return MacroEntitySingular;
                case PredefinedMacroTypes.pmEntityPlural:
                    return MacroEntityPlural;
            }
            return null;
        }

        /// <summary>
        /// Holds the inputs shared by all tags of one expansion call; DataRow looks the row up on
        /// first access and caches it for later reads.
        /// </summary>
        private class ExpandTagsContext
        {
            public ShpLogicalLayer Layer { get; set; }
            public FeatureID FID { get; set; }
            public string DefaultText { get; set; }
            private FeatureDataRow m_dataRow;
            public FeatureDataRow DataRow
            {
                get
                {
                    if (m_dataRow != null)
                    {
                        return m_dataRow;
                    }
                    return m_dataRow = Layer.FeatureDataTable.Rows.GetRowForFid(FID);
                }
            }
        }

        /// <summary>
        /// Returns one TagValuePair per tag, in input order; an unresolvable tag yields an error
        /// result in its place instead of stopping the loop.
        /// </summary>
        public static IEnumerable<TagValuePair> ExpandTags(ShpLogicalLayer layer, FeatureID fid,
                                                           IEnumerable<Tag> tags, string sDefaultText)
        {
            var list = new List<TagValuePair>();
            var etc = new ExpandTagsContext();
            etc.Layer = layer;
            etc.FID = fid;
            etc.DefaultText = sDefaultText;
            foreach (var tag in tags)
            {
                list.Add(InternalExpandTag(etc, tag));
            }
            return list;
        }

        /// <summary>
        /// The default text is empty here, so the default-label macro resolves to an empty string;
        /// the result is the bare value, or null when the pair is null.
        /// </summary>
        public static object? ResolveSingleTag(ShpLogicalLayer layer, FeatureID fid, string macroContent)
        {
            var etc = new ExpandTagsContext();
            etc.Layer = layer;
            etc.FID = fid;
            etc.DefaultText = string.Empty;
            var tag = new Tag(macroContent, string.Empty);
            return InternalExpandTag(etc, tag)?.Value;
        }

        /// <summary>
        /// The checks are ordered: default label, entity names, key, then label remapping. Any
        /// other name, including the remapped label, is treated as a column name of the layer's
        /// feature table.
        /// </summary>
        private static TagValuePair InternalExpandTag(ExpandTagsContext ctx, Tag tag)
        {
            var macroName = tag.ColumnName;
            if (macroName == MacroStandardbeschriftung)
            {
                return new TagValuePair(tag, ctx.DefaultText);
            }
            if (macroName == MacroEntitySingular)
            {
                return new TagValuePair(tag, ctx.Layer.GetEntityName(EntityNameArgs.Singular));
            }
            if (macroName == MacroEntityPlural)
            {
                return new TagValuePair(tag, ctx.Layer.GetEntityName(EntityNameArgs.Plural));
            }
            if (macroName == MacroSchluessel)
            {
                // A null EvolvingIndex and a null key both end in the error result below.
                var nummer = ctx.Layer.EvolvingIndex?.FIDToKey(ctx.FID);
                if (nummer != null)
                {
                    return new TagValuePair(tag, nummer);
                }
                return TagValuePair.CreateErrorResult(tag);
            }
            // The label macro has no column of its own, so macroName is replaced by a real column
            // name and falls through to the generic lookup.
            if (macroName == MacroBeschriftung)
            {
                var textLayer = ctx.Layer as TextLayer;
                if (textLayer == null)
                {
                    // the FirstOrDefault is unnecessary if layers are consistent (i.e. have the same familyID)
                    textLayer = ctx.Layer.LayersNearby
                                   .Where(_l => _l is TextLayer && _l.FamilyID == ctx.Layer.FamilyID)
                                   .Cast<TextLayer>()
                                   .FirstOrDefault();
                }
                if (textLayer == null)
                {
                    // With no text layer found, the label falls back to the layer's key column.
                    macroName = ctx.Layer.FeatureDataTable.Columns[ctx.Layer.KeyColumnIndex].ColumnName;
                }
                else
                {
                    // The column index comes from the text layer, but it is applied to this
                    // layer's own feature table.
                    macroName = ctx.Layer.FeatureDataTable.Columns[textLayer.NameColumnIndex].ColumnName;
                }
            }
            // Missing rows or columns and any exception thrown during the lookup all produce the
            // error result, so callers never see an exception from here.
            try
            {
                var dr = ctx.Layer.FeatureDataTable.Rows.GetRowForFid(ctx.FID);
                var dc = ctx.Layer.FeatureDataTable.Columns[macroName];
                // The string indexer of DataColumnCollection returns null for an unknown column
                // name, which is caught by this check.
                if (dc == null || dr == null)
                {
                    return TagValuePair.CreateErrorResult(tag);
                }
                var ret = dr[dc.Ordinal];
                return new TagValuePair(tag, ret);
            }
            catch
            {
                return TagValuePair.CreateErrorResult(tag);
            }
        }

        public static IMacroTranslation GetMacroTranslation()
        {
            return s_macroTranslation;
        }
        /// <summary>
        /// German is declared as the macro language. For culture "de" a macro translates to itself,
        /// and for any other culture it translates to the English entry at the same index.
        /// </summary>
        private class MacroTranslation : DefaultMacroTranslation
        {
            /// <summary>
            /// The two arrays are parallel: TranslatableMacroCount uses the length of predefMakros,
            /// so predefMakrosEN needs at least as many entries, in the same order.
            /// </summary>
            private static string[] predefMakros = new string[] { MacroStandardbeschriftung, MacroSchluessel };
            private static string[] predefMakrosEN = new string[] { "DefaultLabeling", "Key" };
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
                if (ci.TwoLetterISOLanguageName == "de")
                {
                    return GetMacro(n);
                }
                return predefMakrosEN[n];
            }

        }
    }
}
