using System.Collections.Generic;
using BriveVik.BrinoVik;
using Resources = BriveVik.Maps.Providers.MELRANIA.Properties.Resources;

namespace BriveVik.Maps.Providers.MELRANIA.HierarchieSupport
{
    /// <summary>
    /// Hierarchy of the areas of a MELRANIA level: the areas grouped under the area of the next
    /// coarser area level they belong to (by key, else by position); without a coarser level the
    /// areas are listed directly under the root. Node keys are the area keys as text, like the
    /// keys of the area elements.
    /// </summary>
    internal static class EbeneHierarchieSupport
    {
        public static HierarchicalNode GetRoot(MGeoEbene ebene)
        {
            HierarchicalNode root = new HierarchicalNode(null, Resources.AlleGebiete);
            if (ebene == null)
                return root;

            MGeoEbene coarser = FindCoarserAreaLevel(ebene);
            Dictionary<uint, HierarchicalNode> parents = new Dictionary<uint, HierarchicalNode>();
            uint n = ebene.GetAnzahlGebiete();
            for (uint i = 0; i < n; i++)
            {
                HierarchicalNode node = new HierarchicalNode(ebene.IndexToAreaID(i).ToString(), ebene.GetTabletext(i));
                uint p = coarser == null ? MGeographie.NullIndex : ebene.BelongsTo(coarser, i);
                if (p == MGeographie.NullIndex)
                {
                    root.Childs.Add(node);
                    continue;
                }
                HierarchicalNode parent;
                if (!parents.TryGetValue(p, out parent))
                {
                    parent = new HierarchicalNode(coarser.IndexToAreaID(p).ToString(), coarser.GetTabletext(p));
                    parents.Add(p, parent);
                    root.Childs.Add(parent);
                }
                parent.Childs.Add(node);
            }
            return root;
        }

        /// <summary>
        /// The nearest area level with a lower level ID; null if there is none.
        /// </summary>
        private static MGeoEbene FindCoarserAreaLevel(MGeoEbene ebene)
        {
            MGeographie geo = ebene.GetMyGeo();
            for (int id = ebene.GetEbenenID() - 1; id >= 0; id--)
            {
                MGeoEbene eb = geo.GetEbene((ushort)id, false);
                if (eb != null && eb.IsEbeneFlaechig())
                    return eb;
            }
            return null;
        }
    }
}
