/*
 * Builds node trees that list the elements of a geographic structure under one root, whose caption
 * is a resource text followed by the plural entity name. FlatHierarchySupport puts every element
 * directly under that root, ordered by key. LexHierarchieSupport instead groups elements by the
 * characters of their key strings. internalFill recurses one character deeper for any group with
 * more than ten members, and turns smaller groups into leaves. Node captions for groups read like
 * "Ab...", and leaves show the key text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Maps.Providers.Properties;

namespace BriveVik.Maps.Providers.BasicImplementations
{
    public class FlatHierarchySupport : IHierarchySupport
    {
        private HierarchicalNode m_hnRoot;
        public FlatHierarchySupport(IGeographicStructure gs)
        {
            if (gs == null)
                throw new ArgumentNullException("gs");

            string rootName = string.Format("{0} {1}", Resources.Alle, gs.GetEntityName(EntityNameArgs.Plural));

            m_hnRoot = new HierarchicalNode(null, rootName);
            // Elements of decoration or topo-border layers get false as the third node argument;
            // every other structure gets true.
            bool defLeaf = !(gs is ILogicalDecorationLayer) && !(gs is ILogicalTopoBorderLayer);
            // Sorting on the key's string form, with a null key counted as empty, fixes the child
            // order; each element becomes one direct child of the single root.
            foreach (ILayerElement _lel in gs.Elements.Cast<ILayerElement>().OrderBy(_lel => _lel.Key?.ToString() ?? string.Empty))
            {
                HierarchicalNode htn = new HierarchicalNode(_lel.Key, _lel.ToString(), defLeaf);
                m_hnRoot.Childs.Add(htn);
            }
        }

        public HierarchicalRootNodeCollection GetRoots()
        {
            // Every call hands out the same root node built once in the constructor, so its
            // children are shared between results.
            HierarchicalRootNodeCollection ret = new HierarchicalRootNodeCollection(m_hnRoot);

            return ret;
        }
    }


    public class LexHierarchieSupport
    {
        private class _LayerElement : IComparable
        {
            public ILayerElement LayerElement;
            public string RestName;

            public _LayerElement(ILayerElement layerElement, string restName)
            {
                LayerElement = layerElement;
                RestName = restName;
            }

            /// <summary>
            /// Ordinal comparison sorts by character code, so "B" comes before "a" and the grouping
            /// in internalFill follows that order.
            /// </summary>
            public int CompareTo(object obj)
            {
                _LayerElement rhs = (_LayerElement)obj;
                return string.CompareOrdinal(RestName, rhs.RestName);
            }
        }

        /// <summary>
        /// Takes elements whose RestName still starts with the character already shown in sPrefix.
        /// It makes leaves of finished ones, strips that character, then groups the rest by their
        /// next character.
        /// </summary>
        private static void internalFill(HierarchicalNode htnParent, List<_LayerElement> anfänge, int nComparedDigit, string sPrefix)
        {
            char _char;
            List<_LayerElement> list;
            for (int i = 0; i < anfänge.Count; i++)
            {
                // A RestName of one character means the key is used up; nComparedDigit of -1
                // forces every element of a small group to become a leaf.
                if (anfänge[i].RestName.Length == 1 || nComparedDigit == -1)
                {
                    // Dieses Element ist vorbei
                    HierarchicalNode htn = new HierarchicalNode(
                        anfänge[i].LayerElement.Key, anfänge[i].LayerElement.Key?.ToString() ?? string.Empty);
                    htnParent.Childs.Add(htn);
                    // Stepping i back keeps the element that slides into this slot from being
                    // skipped.
                    anfänge.RemoveAt(i--);
                }
            }
            foreach (_LayerElement l in anfänge)
            {
                l.RestName = l.RestName.Substring(1);
            }
            anfänge.Sort();

            _char = '*';
            list = new List<_LayerElement>(anfänge.Count / 10);
            for (int i = 0; i < anfänge.Count; i++)
            {
                // The list is sorted, so a change of first character against the previous element
                // starts a new group, and a change against the next one closes it.
                if (i == 0 || anfänge[i].RestName[0] != anfänge[i - 1].RestName[0])
                {
                    // Neuer Einsprung

                    list.Clear();
                    _char = anfänge[i].RestName[0];
                }
                list.Add(anfänge[i]);
                if (i == (anfänge.Count - 1) || anfänge[i].RestName[0] != anfänge[i + 1].RestName[0])
                {




                    HierarchicalNode htn = new HierarchicalNode(string.Empty, sPrefix + _char.ToString() + "...");
                    // Example: if 12 keys start with "4", the node "4..." gets sub-groups "40...",
                    // "41..." and so on; with 10 or fewer, each key is listed directly under
                    // "4...".
                    if (list.Count > 10)
                    {
                        internalFill(htn, list, nComparedDigit + 1, sPrefix + _char.ToString());
                    }
                    else
                    {
                        internalFill(htn, list, -1, string.Empty);
                    }
                    htnParent.Childs.Add(htn);
                }
            }
        }

        public static HierarchicalNode GetRoot(ILogicalLayer logLayer)
        {
            string rootName = string.Format("{0} {1}", Resources.Alle, ((IGeographicStructure)logLayer).GetEntityName(EntityNameArgs.Plural));

            HierarchicalNode htnRoot = new HierarchicalNode(null, rootName);
            List<_LayerElement> anfänge = new List<_LayerElement>((int)((IGeographicStructure)logLayer).Elements.Count);
            foreach (ILayerElement le in ((IGeographicStructure)logLayer).Elements)
            {
                // The leading "*" is stripped by the first pass, so the top-level grouping uses
                // the key's first character; a null or empty key stays "*" and becomes a leaf of
                // the root.
                anfänge.Add(new _LayerElement(le, "*" + (le.Key?.ToString() ?? string.Empty)));
            }
            internalFill(htnRoot, anfänge, 0, string.Empty);
            return htnRoot;
        }
    }
}
