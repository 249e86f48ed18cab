/*
 * Parses a filter string into case-insensitive substring variants with umlaut spellings and tests
 * names against them. It also builds style nodes grouped by source layer or category, and mirrors
 * style visibility onto node check states through PropertyChanged handlers that callers must
 * detach later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.StyleSet;
using BriveVik.Maps.Layout.Styles.UI;

namespace BriveVik.Maps.Layout.Winforms.Styles.UI.TreeFillLogic
{
    internal static partial class TreeExtensions
    {
        /// <summary>
        /// Each entry is a set of substitution pairs applied together when a filter is expanded,
        /// built once from the seven umlaut and ß replacements.
        /// </summary>
        private static readonly (string, string)[][] CombinationsFilterSubstitutions;

        static TreeExtensions()
        {
            (string, string)[] substitionCombinations = { ("ä", "ae"), ("ö", "oe"), ("ü", "ue"), ("Ä", "Ae"), ("Ö", "Oe"), ("Ü", "Ue"), ("ß","ss") };

            CombinationsFilterSubstitutions = CombinationsWithoutRepetitionAllLength(substitionCombinations);
        }

        internal const string MarkerInverse = "!";

        /// <summary>
        /// Adds each style as a child of its source-layer node when either the source layer or the
        /// style name passes; styles sharing a source layer share one node through FindOrAddNode,
        /// whose key stays the full name even after the visible text is shortened.
        /// </summary>
        internal static void FillBySourceLayer(this TreeNodeCollection root, IEnumerable<ILayerEditor> styles, string[] filters, bool inverse)
        {
            foreach (var style in styles)
            {
                var nameSourceLayer = style.SourceLayer;
                var nameFixture = style.Name;
                var filter = PassesFilter(nameSourceLayer, filters, inverse);

                if (filter || PassesFilter(nameFixture, filters, inverse))
                {
                    var node = new TreeNode(nameFixture);
                    var nodeRoot = root.FindOrAddNode(nameSourceLayer);
                    nodeRoot.Nodes.Add(node);
                }
            }
        }

        internal static bool PassesFilter(this string text, string[] filters, bool inverse)
        {
            // With no filters every text passes, even when inverse is set, so an empty search
            // shows everything.
            if (!filters.Any())
            {
                return true;
            }

            // A filter contained anywhere in the text, ignoring case, counts as a match; Road_Main
            // passes road, and fails it when inverse is set.
            bool contained = filters.Any(filter => text.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0);

            if (inverse)
            {
                contained = !contained;
            }

            return contained;
        }

        /// <summary>
        /// Splits on spaces, drops blank parts, then adds each part rewritten by every substitution
        /// set, so Straße also yields Strasse through ß to ss. A blank input gives an empty array,
        /// which PassesFilter treats as matching all.
        /// </summary>
        internal static string[] CreateFilterVariations(this string filter)
        {
            var baseFilters = filter
                .Split(' ')
                .Where(f => !string.IsNullOrWhiteSpace(f));

            var variations = CombinationsFilterSubstitutions
                .SelectMany(subs =>
                    baseFilters.Select(f =>
                        subs.Aggregate(f, (f, sub) => f.Replace(sub.Item1, sub.Item2))
                    )
                )
                .Concat(baseFilters)
                .Distinct()
                .ToArray();

            return variations;
        }
        
        /// <summary>
        /// Pairs each item with the combinations of the items after it, so order is kept and no
        /// item repeats; [a,b,c] with length 2 gives [a,b], [a,c], [b,c], and a length above the
        /// item count gives an empty array.
        /// </summary>
        internal static T[][] CombinationsWithoutRepetition<T>(this T[] items, int ofLength)
        {
            return ofLength == 1
                ? items.Select(item => new[] { item }).ToArray()
                : items.SelectMany((item, i) =>
                    CombinationsWithoutRepetition(items.Skip(i + 1).ToArray(), ofLength - 1)
                        .Select(result => new[] { item }.Concat(result).ToArray())
                ).ToArray();
        }

        /// <summary>
        /// Only leaf nodes resolve, to the first style whose Name equals the node text; a node with
        /// children or a null node gives an empty array.
        /// </summary>
        internal static ILayerEditor[] FindStyle(this TreeNode nodeSelected, ILayerEditor[] styles)
        {
            var res = Array.Empty<ILayerEditor>();

            if (nodeSelected == null)
            {
                return res;
            }

            var isText = nodeSelected.Parent != null;
            var hasChildNodes = nodeSelected.Nodes.Count > 0;

            if (isText && !hasChildNodes)
            {
                res = styles.FirstOrDefault(s => s.Name == nodeSelected.Text).ToArrayFromItem();
            }

            if (!isText && !hasChildNodes)
            {
                res = styles.FirstOrDefault(s => s.Name == nodeSelected.Text).ToArrayFromItem();
            }

            return res;
        }

        internal static TreeNode FindOrAddNode(this TreeNodeCollection collection, string nameAndKey)
        {
            TreeNode node = collection.ContainsKey(nameAndKey)
                ? collection[nameAndKey]
                : collection.Add(nameAndKey, nameAndKey).ShortenTextAndSetToolTip();
            return node;
        }

        /// <summary>
        /// Adds a node for each style matching styleTypes and filter when its name or the group
        /// name passes the text filters, and returns each subscribed (style, handler) pair so the
        /// caller can unsubscribe them.
        /// </summary>
        internal static IEnumerable<(ILayerEditor,System.ComponentModel.PropertyChangedEventHandler)> FillByFilter(
            this IEnumerable<ILayerEditor> styles,
            Func<ILayerEditor, bool> filter, 
            string[] textFilters, 
            TreeView tree, 
            TreeNodeCollection root,
            string nameGroup, 
            bool inverseFilter, 
            bool sortAlpha,
            StyleTypes styleTypes)
        {
            var res = new List<(ILayerEditor, System.ComponentModel.PropertyChangedEventHandler)>(); 

            // Estimates how many characters fit at 8 scaled pixels each; a scale of 1.5 gives 12
            // pixels, so a 300 pixel wide tree allows 25 characters.
            int charMaxLength = (int)(8 * tree.GetAutoScaleFactor().Width);
            int maxTextLength = tree.Width / charMaxLength;

            var query = styles.Where(l=>l.Matches(styleTypes)).Where(filter);

            if (sortAlpha)
            {
                query = query
                        .OrderBy(s=>s.Name);
            }

            foreach (var style in query)
            {
                var filteredName = style.Name.PassesFilter(textFilters, inverseFilter);
                var useNameGroup=!string.IsNullOrEmpty(nameGroup);

                TreeNode added = null;

                if ((useNameGroup && nameGroup.PassesFilter(textFilters, inverseFilter)) || filteredName)

                {
                    if (useNameGroup)
                    {
                        var nodeRoot = root.FindOrAddNode(nameGroup);
                        added = nodeRoot.Nodes.Add(style.Name);
                    }
                    else
                    {
                        added = root.Add(style.Name);
                    }
                    added.ShortenTextAndSetToolTip(maxTextLength);
                }
                if (added != null)
                {
                    // Checked is set while Tag is still null, so the AfterCheck handler in
                    // TreeFillBase finds no editor and does not write the value back.
                    added.Checked = style.IsVisible;

                    var handler = new System.ComponentModel.PropertyChangedEventHandler((sender, e) =>
                    {
                        Style_PropertyChanged(e.PropertyName, added, (ILayerEditor)sender);
                    });

                    style.PropertyChanged += handler;
                    res.Add((style, handler));
                    added.Tag = style;
                }
            }

            return res;
        }

        /// <summary>
        /// Mirrors a visibility change onto the node; Tag is cleared while Checked is set so
        /// AfterCheck sees no editor and does not set IsVisible again, and the finally restores it.
        /// </summary>
        private static void Style_PropertyChanged(string name, TreeNode node, ILayerEditor editor)
        {
            if (name == nameof(editor.IsVisible))
            {

                var tag = node.Tag;
                try
                {
                    node.Tag = null;
                    node.Checked = editor.IsVisible;
                }
                finally
                {
                    node.Tag = tag;
                }
            }

        }

        /// <summary>
        /// Cuts text longer than maxLength to its first maxLength characters plus an ellipsis and
        /// keeps the full text as tooltip, so a 65-character name shows 60 characters and …;
        /// returns the node for chaining.
        /// </summary>
        internal static TreeNode ShortenTextAndSetToolTip(this TreeNode node, int maxLength = 60)
        {
            var text = node.Text;
            if (string.IsNullOrEmpty(text) || text.Length <= maxLength)
            {
                return node;
            }

            node.ToolTipText = text;
            node.Text = text.Substring(0, maxLength) + "…";
            return node;
        }

        /// <summary>
        /// Searches depth-first in tree order and returns a childless node before searching later
        /// siblings; null only for an empty collection.
        /// </summary>
        internal static TreeNode? FindFirstLeafNodeWithoutChildren(this TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Nodes.Count == 0)
                {
                    return node;
                }

                TreeNode? found = FindFirstLeafNodeWithoutChildren(node.Nodes);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}
