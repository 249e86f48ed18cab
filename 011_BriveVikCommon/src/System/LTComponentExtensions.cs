using BriveVik.Common.ComponentModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace System
{
    public static class LTComponentExtensions
    {
        /// <summary>
        /// A deleted component is treated like a missing one.
        /// </summary>
        public static bool IsNullOrDeleted(this ILTComponent comp)
        {
            return comp == null || comp.Deleted;
        }

        /// <summary>
        /// Only direct members are checked, deleted ones included; first match wins, null if none.
        /// </summary>
        public static ILTComponent FindLocal(this LTComponentCollection col, Predicate<ILTComponent> predicate)
        {
            foreach (var c in col)
            {
                if (predicate(c))
                    return c;
            }

            return null;
        }

        /// <summary>
        /// Deleted items are included; -1 if none matches.
        /// </summary>
        public static int FindIndex(this LTComponentCollection col, Predicate<ILTComponent> predicate)
        {
            // for anstatt forearch wg. Performance, habe keinen test (5% bei 5 Kilo items)
            for (int i = 0; i < col.Count; i++)
            {
                if (predicate(col[i]))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Sucht ein Item dessen Caption als string gleich dem übergebenen string 
        /// ist (unter Ignorieren von Groß-Kleinschreibung)
        /// </summary>
        /// <param name="items"></param>
        /// <param name="caption"></param>
        /// <returns></returns>
        public static ILTComponent? FindByCaptionLocal(this IEnumerable<ILTComponent> items, string caption)
        {
            // Deleted items are skipped; the first case-insensitive match wins.
            if (items == null)
                return null;
            foreach (var item in items)
            {
                if (item.Deleted)
                    continue;
                if (string.Equals(item.Caption, caption, StringComparison.InvariantCultureIgnoreCase))
                    return item;
            }
            return null;
        }

        public static ILTComponent? FindObjectByCaptionPath(this IEnumerable<ILTComponent> items, string path)
        {
            // Path segments are separated by backslash, e.g. "A\B\C" finds A, then B inside it,
            // then C inside B.
            if (items == null || string.IsNullOrEmpty(path))
                return null;

            // Split never returns an empty array, so this branch does not trigger.
            var ar = path.Split('\\');
            if (ar.Length == 0)
                return null;
            // Only the first segment is trimmed here; later segments are trimmed when they become
            // first in the recursive call.
            var id = ar[0].Trim();

            var c = items.FindByCaptionLocal(id);

            if (ar.Length == 1)
                return c;
            // Further segments need a container; a missing or non-container match ends the search
            // with null.
            if (!(c is ILTContainer))
                return null;
            // Rebuilds the rest of the path without the first segment for the recursive call.
            var sb = new System.Text.StringBuilder(path.Length);
            for (int i = 1; i < ar.Length; i++)
            {
                if (sb.Length != 0)
                    sb.Append('\\');
                sb.Append(ar[i]);
            }
            // Deleted children are skipped by EnumerateChilds.
            var searched = ((ILTContainer)c).EnumerateChilds().FindObjectByCaptionPath(sb.ToString());
            return searched;
        }

        /// <summary>
        /// liefert alle rekursiv enthaltenen Childs, die ein bestimmten Typ haben
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="col"></param>
        /// <returns></returns>
        public static IEnumerable<T> FindByType<T>(this LTComponentCollection col)
        {
#pragma warning disable CS8604 // Mögliches Nullverweisargument.
            // Walks the whole tree but stops descending at containers with virtual children, as
            // EnumerateTree does.
            var result = MatchType(col.EnumerateTree(), typeof(T)).Cast<T>();
#pragma warning restore CS8604 // Mögliches Nullverweisargument.
            return result;
        }

        public static IEnumerable<T> FindByTypeLocal<T>(this LTComponentCollection col)
        {
#pragma warning disable CS8604 // Mögliches Nullverweisargument.
            // Only direct members, deleted ones included.
            var result = MatchType(col, typeof(T)).Cast<T>();
#pragma warning restore CS8604 // Mögliches Nullverweisargument.
            return result;
        }

        /// <summary>
        /// Prüft, ob die ILTComponent virtuelle Childs hat
        /// zuverlässiger als c.GetType().GetProperty("HasVirtualChilds")
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static bool HasVirtualChilds(this ILTComponent c)
        {
            // Components without ILTHasVirtualChilds count as having none.
            if ((c is ILTHasVirtualChilds) == false)
                return false;
            return ((ILTHasVirtualChilds)c).HasVirtualChilds;
        }

        public static bool HasVirtualChilds(this ILTContainer c)
        {
            if ((c is ILTHasVirtualChilds) == false)
                return false;
            return ((ILTHasVirtualChilds)c).HasVirtualChilds;
        }

        /// <summary>
        /// A null collection yields nothing; deleted children only when enumerateDeleted is set.
        /// </summary>
        public static IEnumerable<ILTComponent> EnumerateChilds(this LTComponentCollection col, bool enumerateDeleted = false)
        {
            if (col == null)
                yield break;
            foreach (var c in col)
            {
                if (enumerateDeleted || !c.Deleted)
                    yield return c;
            }
        }

        public static IEnumerable<ILTComponent> EnumerateChilds(this ILTContainer container, bool enumerateDeleted = false)
        {
            if (container == null)
                yield break;
            foreach (var c in container.Items.EnumerateChilds(enumerateDeleted))
            {
                yield return c;
            }
        }

        /// <summary>
        /// A non-container yields nothing, so callers need not type-check.
        /// </summary>
        public static IEnumerable<ILTComponent> EnumerateChilds(this ILTComponent c, bool enumerateDeleted = false)
        {
            if ((c is ILTContainer) == false)
                yield break;

            foreach (var obj in ((ILTContainer)c).Items.EnumerateChilds(enumerateDeleted))
            {
                yield return obj;
            }
        }


        /// <summary>
        /// Alle Childobjekte auflisten
        /// </summary>
        /// <remarks>
        /// 20220224: in einem virtuellnen Container (via ILTHasVirtualChilds) wird nicht in die Tiefe geschaut, weil virtuelle Container immer über Unkenntlichkeit ger Objekte hinweg warten müssen
        ///</remarks>
        /// <param name="col"></param>
        /// <returns></returns>
        public static IEnumerable<ILTComponent> EnumerateTree(this LTComponentCollection col)
        {
            // Depth-first pre-order: a parent comes before its children. A deleted component hides
            // its whole subtree.
            foreach (var c in col)
            {
                if (c.Deleted)
                    continue;
                yield return c;
                // Containers with virtual children are returned but not descended into.
                if ((c is ILTContainer) && !c.HasVirtualChilds())
                {
                    foreach (var obj in ((ILTContainer)c).Items.EnumerateTree())
                    {
                        yield return obj;
                    }
                }
            }
        }

        public static IEnumerable<ILTComponent> Tree(this LTComponentCollection col) => EnumerateTree(col);

        /// <summary>
        /// Alle Childobjekte auflisten
        /// </summary>
        /// <remarks>
        /// 20220224: in einem virtuellnen Container (via ILTHasVirtualChilds) wird nicht in die Tiefe geschaut, weil virtuelle Container immer über Unkenntlichkeit ger Objekte hinweg warten müssen
        ///</remarks>
        /// <param name="c"></param>
        /// <returns></returns>
        public static IEnumerable<ILTComponent> EnumerateTree(this ILTComponent c)
        {
            // A non-container, including null, yields nothing.
            if (!(c is ILTContainer))
                yield break;

            foreach (var obj in ((ILTContainer)c).Items.EnumerateTree())
            {
                yield return obj;
            }
        }

        public static IEnumerable<ILTComponent> Tree(this ILTComponent c) => EnumerateTree(c);

        /// <summary>
        /// Null is never a match.
        /// </summary>
        public static bool MatchType(this ILTComponent? c, Type t)
        {
            if (c == null)
                return false;
            return LTComponentHelper.MatchType(c.GetType(), t);
        }

        public static bool MatchType(this ILTComponent? c, ILTComponent cFind)
        {
            if (c == null || cFind == null)
                return false;
            return LTComponentHelper.MatchType(c.GetType(), cFind.GetType());
        }

        /// <summary>
        /// A null cFind yields an empty sequence instead of throwing.
        /// </summary>
        public static IEnumerable<ILTComponent> MatchType(this IEnumerable<ILTComponent> col, ILTComponent cFind)
        {
            if (cFind == null)
                yield break;

            foreach (var item in MatchType(col, cFind.GetType()))
            {
                yield return item;
            }
        }

        public static IEnumerable<ILTComponent> MatchType(this IEnumerable<ILTComponent> col, Type tFind)
        {
            foreach (var c in col)
            {
                if (MatchType(c, tFind))
                    yield return c;
            }
        }

        public static bool MatchType(this Type? tFound, Type tLookFor)
        {
            if (tFound == null || tLookFor == null)
                return false;
            return LTComponentHelper.MatchType(tFound, tLookFor);
        }

        /// <summary>
        /// Gibt anz, ob die Instanz eines Typ dem Typparameter entspricht
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="tFound"></param>
        /// <returns></returns>
        public static bool MatchType<T>(this Type tFound)
        {
            return LTComponentHelper.MatchType<T>(tFound);
        }

        /// <summary>
        /// Gibt anz, ob die Instanz eines Typ dem Typparameter entspricht
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="tFound"></param>
        /// <returns></returns>
        /// <remarks>
        /// Diese Extensionmethode ist nicht besonders gut, weil resultierende
        /// Syntax var isCheckBox = o.GetType().OfType&lt;LTCheckBoxComponent>() ; ergibt keinen Sinn
        /// </remarks>
        public static bool OfType<T>(this Type tFound)
        {
            return LTComponentHelper.MatchType<T>(tFound);
        }
    }
}
