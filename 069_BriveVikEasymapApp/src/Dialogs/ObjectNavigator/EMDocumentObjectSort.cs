using System.Collections.Generic;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents;
using BriveVik.Maps.Analysis;
using BriveVik.Common.Logging;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.Dialogs.ObjectNavigator
{
    /// <summary>
    /// Orders components the way they sit in the document's tree. Papers sort by the order of the
    /// map-view tabs, other components sort by their index in their parent's Items, and an ancestor
    /// always sorts before its descendants. Compare first replaces an analysis by its layer. It
    /// then builds each component's path from its root and walks both paths together until they
    /// differ. The paper order is captured once in the constructor.
    /// </summary>
    public class EMDocumentObjectSort : IComparer<ILTComponent>
    {
        public EMDocumentObjectSort(EMDocument document)
        {
            SortedPapers = new List<Paper>();
            Document = document;

            SortedPapers.Clear();
            // Only tab pages holding a MapView with a drawing surface contribute, and a paper's
            // index in SortedPapers is its sort key.
            if (Document?.MainForm?.TabControl != null)
            {
                foreach (var tp in Document.MainForm.TabControl.TabPages)
                {
                    if (tp.Control is Controls.MapView view)
                    {
                        if (view?.MapContainer?.Zeichenflaeche != null)
                        {
                            SortedPapers.Add(view.MapContainer.Zeichenflaeche);
                        }
                    }
                }
            }
            else
            {
                TraceHelper.Assert(false, "Document nicht gesetzt oder ungültig.");
            }
        }

        public EMDocument Document { get; private set; }

        List<Paper> SortedPapers;

        ILTComponent GetVisibleComponent(ILTComponent c)
        {
            // An analysis that has a layer is sorted where that layer sits in the tree.
            var analysis = c as Analysis;
            if (analysis != null &&
                analysis.AnalyseLayer != null)
            {
                return analysis.AnalyseLayer;
            }
            return c;
        }

        ILTContainer GetParent(ILTComponent c)
        {
            // Papers are roots, so the recursion in GetParentList stops here; components that are
            // not windowless also count as roots.
            if (c is Paper)
            {
                return null;
            }

            if (c is WindowlessComponent wc)
            {
                return wc.Parent;
            }

            return null;
        }

        /// <summary>
        /// Builds the path from the root down to x, so paper → container → A yields [paper,
        /// container, A].
        /// </summary>
        List<ILTComponent> GetParentList(ILTComponent x)
        {
            var p = GetParent(x);
            List<ILTComponent> lst = null;
            if (p == null)
            {
                lst = new List<ILTComponent>();
            }
            else
            {
                lst = GetParentList(p as ILTComponent);
            }
            lst.Add(x);
            return lst;
        }

        int ComparePapers(Paper p1, Paper p2)
        {
            // IndexOf yields -1 for a paper that was not in a tab when the comparer was built, and
            // the assert reports that case.
            int v1 = SortedPapers.IndexOf(p1);
            int v2 = SortedPapers.IndexOf(p2);
            TraceHelper.Assert(v1 >= 0 && v2 >= 0);
            var res = v1.CompareTo(v2);
            return res;
        }

        int Compare(ILTComponent c1, ILTComponent c2, ILTContainer commonParent)
        {
            // parent == commonParent
            if (commonParent == null)
            {
                return 0;
            }
            int v1 = commonParent.Items.IndexOf(c1);
            int v2 = commonParent.Items.IndexOf(c2);
            TraceHelper.Assert(v1 >= 0 && v2 >= 0);
            var res = v1.CompareTo(v2);
            return res;
        }

        int CompareParentList(List<ILTComponent> lst1, List<ILTComponent> lst2, int index, ILTContainer commonParent)
        {
            // 1 und 2 sind beide aufgerollt
            if (index >= lst1.Count && index >= lst2.Count)
            {
                return 0;
            }

            // 1 ist aufgerollt, 2 noch nicht
            if (index >= lst1.Count)
            {
                return -1;
            }

            // 2 ist aufgerollt, 1 noch nicht
            if (index >= lst2.Count)
            {
                return 1;
            }

            if (lst1[index] == lst2[index])
            {
                // Equal nodes at this depth mean a shared ancestor, so the comparison moves one
                // level down, with that node as the container of the next level.
                return CompareParentList(lst1, lst2, index + 1, lst1[index] as ILTContainer);
            }

            {
                // Two different roots that are both papers compare by tab order.
                var p1 = lst1[index] as Paper;
                if (p1 != null)
                {
                    var p2 = lst2[index] as Paper;
                    if (p2 != null)
                    {
                        return ComparePapers(p1, p2);
                    }
                }

                // 2 Geschwister sind unterschiedlich
                return Compare(lst1[index], lst2[index], commonParent);
            }
        }

        public int Compare(ILTComponent x, ILTComponent y)
        {
            x = GetVisibleComponent(x);
            y = GetVisibleComponent(y);

            // zuerst machen wir Listen
            var p1 = GetParentList(x);
            var p2 = GetParentList(y);

            /* Beispiele:
             * 1.) 
             * p1 = paper->container->A
             * p2 = paper->container->B
             * 
             * 2.) 
             * p1 = paper->A
             * p2 = paper2
             * 
             * 3.) paper0->B
             * p1 = paper0->container
             * p2 = paper1
             */

            int index = CompareParentList(p1, p2, 0, null);

            // Example: [paper0, container] against [paper1] differ at index 0 and are both papers,
            // so the tab order decides. [paper, container, A] against [paper, container, B] match
            // twice, and then A and B compare by their index in container.Items.
            return index;
        }
    }
}
