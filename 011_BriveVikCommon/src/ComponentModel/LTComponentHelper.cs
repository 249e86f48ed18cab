/*
 * Static searches over component trees reached through ILTContainer.Items, plus type tests and
 * helpers for numbering names and captions. The recursive searches walk depth-first and visit a
 * component before its children. Except in FindParentOf, they do not descend where
 * HasVirtualChilds reports true. GetNextName builds the next numbered variant of a name, and the
 * GetNextCaption methods apply it until their search finds no clash.
 */
namespace BriveVik.Common.ComponentModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Text.RegularExpressions;

    using BriveVik.Common.Logging;

    public static class LTComponentHelper
    {
        // FindComponentByName
        public static ILTComponent FindComponentByName(ILTContainer container, string Name)
        {
            if (container == null || container.Items == null)
            {
                throw new ArgumentNullException("container");
            }

            foreach (var c in container.Items)
            {
                if (!c.IsNullOrDeleted())
                {
                    if (c.Name == Name)
                    {
                        return c;
                    }

                    var cc = c as ILTContainer;
                    if (cc != null && cc.Items != null && !c.HasVirtualChilds())
                    {
                        var found = FindComponentByName(cc, Name);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Defaults to an ordinal, case-sensitive comparison.
        /// </summary>
        public static ILTComponent FindComponentByCaption(ILTContainer container, string Caption)
        {
            return FindComponentByCaption(container, Caption, StringComparison.Ordinal);
        }

        public static ILTComponent FindComponentByCaption(ILTContainer container, string caption, StringComparison sc)
        {
            // This check runs at call time; FindComponentsByCaption alone would defer it until
            // enumeration starts, since an iterator body only runs on the first MoveNext.
            // FirstOrDefault stops the walk at the first match.
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            return FindComponentsByCaption(container, caption, sc).FirstOrDefault();
        }

        /// <summary>
        /// Lazily yields every match, a component before its matching descendants; for example a
        /// component captioned "A" with a child captioned "A" yields both, parent first. A null or
        /// empty caption yields nothing.
        /// </summary>
        public static IEnumerable<ILTComponent> FindComponentsByCaption(ILTContainer container, string caption, StringComparison sc)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            if (container.Items == null)
            {
                yield break;
            }

            if (string.IsNullOrEmpty(caption))
            {
                yield break;
            }

            foreach (var c in container.Items)
            {
                if (!c.IsNullOrDeleted())
                {
                    if (string.Equals(caption, c.Caption, sc))
                    {
                        yield return c;
                    }

                    var ctn = c as ILTContainer;
                    if (ctn != null && !c.HasVirtualChilds())
                    {
                        foreach (var item in FindComponentsByCaption(ctn, caption, sc))
                        {
                            yield return item;
                        }
                    }
                }
            }
        }

        public static ILTComponent FindComponentByCaptionLocal(ILTContainer container, string caption)
        {
            return FindComponentByCaptionLocal(container, caption, StringComparison.Ordinal);
        }

        /// <summary>
        /// Compares direct children only; a null or empty caption returns null rather than
        /// throwing.
        /// </summary>
        public static ILTComponent FindComponentByCaptionLocal(ILTContainer container, string caption, StringComparison sc)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            if (string.IsNullOrEmpty(caption) || container.Items == null)
            {
                return null;
            }

            foreach (var c in container.Items)
            {
                if (!c.IsNullOrDeleted() && string.Equals(caption, c.Caption, sc))
                {
                    return c;
                }
            }

            return null;
        }

        // FindParentOf (findet den der das Child besitzt) nicht verwechseln!
        public static ILTComponent FindParentOf(ILTContainer container, string Name)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            if (Name == null)
            {
                throw new ArgumentNullException("Name");
            }

            foreach (var c in container.Items)
            {
                if (c != null)
                {
                    if (c.Name == Name)
                    {
                        return container as ILTComponent;
                    }

                    if (c is ILTContainer && (c as ILTContainer).Items != null)
                    {
                        var found = FindParentOf(c as ILTContainer, Name);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// True for the same type, for a subclass, or for an interface that tFound implements,
        /// looked up by full name. Example: List&lt;int&gt; against IEnumerable matches through
        /// GetInterface.
        /// </summary>
        public static bool MatchType(Type tFound, Type tLookFor)
        {
            if (tFound == null)
            {
                throw new ArgumentNullException("tFound");
            }

            if (tLookFor == null)
            {
                throw new ArgumentNullException("tLookFor");
            }

            if (tFound == tLookFor)
            {
                return true;
            }

            if (tFound.IsSubclassOf(tLookFor))
            {
                return true;
            }

            if (tLookFor.IsInterface && tFound.GetInterface(tLookFor.FullName) != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A null type gives false here, instead of the ArgumentNullException of the non-generic
        /// form.
        /// </summary>
        public static bool MatchType<T>(Type tFound)
        {
            if (tFound == null)
            {
                return false;
            }

            return MatchType(tFound, typeof(T));
        }

        public static bool IsNumericType(Type t)
        {
            // Every primitive except bool counts, so char, IntPtr and the floating types pass as
            // well; other types qualify only through NumericTypeAttribute.
            return (t.IsPrimitive && !t.IsEnum && t != typeof(bool)) || NumericTypeAttribute.HasNumericTypeAttribute(t);
        }

        /// <summary>
        /// A numeric type counts as arithmetical unless its converter offers standard values or
        /// reports ConvertAlwaysMode.Always. With no converter at all it counts.
        /// </summary>
        public static bool IsArithmeticalType(Type t, TypeConverter converter = null)
        {
            if (!IsNumericType(t))
            {
                return false;
            }

            converter = converter ?? TypeDescriptor.GetConverter(t);
            if (converter == null)
            {
                return true;
            }

            var bRet = converter.GetStandardValuesSupported();
            bRet |= converter.ConvertAllways() == BriveVik.Common.TypeConverter.ConvertAlwaysMode.Always;
            return !bRet;
        }

        public static List<ILTComponent> FindByType(ILTContainer container, Type t, bool bEnumDeletedOnes)
        {
            return FindByType(container, t, bEnumDeletedOnes, true);
        }

        /// <summary>
        /// Collects matches from the whole tree, including the container itself when
        /// bIncludeContainer is set. Recursive calls pass false because each child container was
        /// already tested in the loop, so it is not added twice.
        /// </summary>
        public static List<ILTComponent> FindByType(ILTContainer container, Type t, bool bEnumDeletedOnes, bool bIncludeContainer)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            if (t == null)
            {
                throw new ArgumentNullException("t");
            }

            if (bEnumDeletedOnes)
            {
                TraceHelper.Assert();
            }

            var ret = new List<ILTComponent>();

            // hat sich selbst gefunden?
            if (bIncludeContainer && container is ILTComponent)
            {
                if (bEnumDeletedOnes || !((ILTComponent)container).Deleted)
                {
                    if (MatchType(container.GetType(), t))
                    {
                        ret.Add(container as ILTComponent);
                    }
                }
            }

            // Dependencies überspringen!
            // oder sonstige bäume mit unfertigen objekten
            if (container.HasVirtualChilds() || container.Items == null)
            {
                // A container with virtual children or no Items yields at most itself.
                return ret;
            }

            foreach (var c in container.Items)
            {
                if (c != null)
                {
                    // A deleted child is left out together with its whole subtree, unless
                    // bEnumDeletedOnes is set.
                    if (c != null && (bEnumDeletedOnes || !c.Deleted))
                    {
                        if (MatchType(c.GetType(), t))
                        {
                            ret.Add(c);
                        }

                        if (c is ILTContainer)
                        {
                            var childList = FindByType(c as ILTContainer, t, bEnumDeletedOnes, false);
                            ret.AddRange(childList);
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Generic form: the container itself is never included, and a null container gives an
        /// empty list. With checkChilds false only the direct children are looked at.
        /// </summary>
        public static List<T> FindByType<T>(ILTContainer container, bool bEnumDeletedOnes = false, bool checkChilds = true)
            where T : class
        {
            var ret = new List<T>();

            // Dependencies überspringen!
            // oder sonstige bäume mit unfertigen objekten
            if (container == null || container.Items == null || container.HasVirtualChilds())
            {
                return ret;
            }

            foreach (var c in container.Items)
            {
                if (c != null)
                {
                    if (c != null && (bEnumDeletedOnes || !c.Deleted))
                    {
                        // The test is the language is-check, so derived classes and implementing
                        // types match.
                        if (c is T)
                        {
                            ret.Add(c as T);
                        }

                        if (checkChilds && c is ILTContainer)
                        {
                            // Nested calls take the default checkChilds, so once the top call
                            // allows descent, it goes all the way down.
                            var childList = FindByType<T>((ILTContainer)c, bEnumDeletedOnes);
                            ret.AddRange(childList);
                        }
                    }
                }
            }

            return ret;
        }

        public static T FindFirstByType<T>(ILTContainer container, bool bEnumDeletedOnes = false)
            where T : class
        {
            // Builds the full list and takes its first element, which is the first match in
            // pre-order, or null when there is none.
            var ret = FindByType<T>(container, bEnumDeletedOnes);
            return ret.Count > 0 ? ret[0] : null;
        }

        /// <summary>
        /// Returns the first component in pre-order whose type matches t. Deleted components are
        /// included, and with rekursiv false only direct children are checked.
        /// </summary>
        public static ILTComponent FindTypeOf(ILTContainer container, Type t, bool rekursiv)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            if (t == null)
            {
                throw new ArgumentNullException("t");
            }

            foreach (var c in container.Items)
            {
                if (c != null)
                {
                    // hat sich selbst gefunden?
                    if (MatchType(c.GetType(), t))
                    {
                        return c;
                    }

                    if (rekursiv && c is ILTContainer && !c.HasVirtualChilds())
                    {
                        var found = FindTypeOf(c as ILTContainer, t, rekursiv);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }
            }

            return null;
        }

        // For tabular captions
        public static string NormalizeCaption(string caption)
        {
            // Null, empty or whitespace-only captions get a fixed replacement caption.
            if (string.IsNullOrWhiteSpace(caption))
            {
                return "F 1";
            }

            // Normalize applies Unicode form C; backslash, CR, LF and semicolon become
            // underscores. Example: " a;b\c " becomes "a_b_c".
            caption = caption.Normalize().Trim();
            caption = caption.Replace('\\', '_');
            caption = caption.Replace('\r', '_');
            caption = caption.Replace('\n', '_');
            caption = caption.Replace(';', '_');
            return caption;
        }

        /// <summary>
        /// Example, new scheme: "Table (3)" gives "Table (4)", and "Table" gives "Table (2)". Old
        /// scheme: "Item 5" gives "Item 6".
        /// </summary>
        public static string GetNextName(string Name, bool oldSheme = false)
        {
            if (Name == null)
            {
                throw new ArgumentNullException("Name");
            }

            // der letzte Leerzeichen-Abschnitt am Namen
            var last = Name.LastIndexOf(" ");

            var nIndex = 1;
            if (last > -1)
            {
                var endName = Name.Substring(last + 1);
                try
                {
                    var endName2 = endName.Trim(new[] { '(', ')' });
                    // Under the new scheme only a parenthesized last word counts as a number. "My
                    // Table" therefore keeps its full text and becomes "My Table (2)".
                    if (endName2 != endName || oldSheme)
                    {
                        // A failed TryParse sets nIndex to 0, which the check below turns into 2.
                        // For example, "Item X" under the old scheme becomes "Item X 2".
                        if (int.TryParse(endName2, out nIndex))
                        {
                            nIndex++;
                        }
                        else
                        {
                            last = Name.Length;
                        }
                    }
                    else
                    {
                        last = Name.Length;
                    }
                }
                catch
                {
                    last = Name.Length;
                }

                Name = Name.Substring(0, last);
            }

            // Without a usable number, numbering starts at 2, so "(1)" and "(0)" both lead to
            // "(2)".
            if (nIndex == 1 || nIndex == 0)
            {
                nIndex = 2;
            }

            if (oldSheme)
            {
                Name += " " + nIndex;
            }
            else
            {
                Name += " (" + nIndex + ")";
            }

            return Name;
        }

        public static bool IsNumberedCaption(string Caption)
        {
            if (string.IsNullOrEmpty(Caption))
            {
                return false;
            }

            // haengt ne zahl hinten dran?
            var regex = new Regex(" [0-9]+$");
            return regex.IsMatch(Caption);
        }

        public static string GetNextCaption(ILTContainer container, string Caption, bool oldSheme = false)
        {
            if (Caption == null)
            {
                return null;
            }

            string sug = Caption;
            // The search covers the whole tree with ordinal comparison. Example: with "Table" and
            // "Table (2)" present, "Table" gives "Table (2)", then "Table (3)", which is returned.
            while (FindComponentByCaption(container, sug) != null)
            {
                sug = GetNextName(sug, oldSheme);
            }

            return sug;
        }

        public static string GetNextCaptionLocal(ILTContainer container, string Caption, bool oldSheme = false)
        {
            if (Caption == null)
            {
                return null;
            }

            string sug = Caption;
            // Same loop, but only direct children count as clashes.
            while (FindComponentByCaptionLocal(container, sug) != null)
            {
                sug = GetNextName(sug, oldSheme);
            }

            return sug;
        }

        public static string GetNextCaption(IEnumerable<ILTComponent> components, string caption, bool oldSheme = false)
        {
            // Null or empty captions are returned unchanged; the comparison ignores case under the
            // current culture.
            if (string.IsNullOrEmpty(caption))
            {
                return caption;
            }

            string cap = caption;
            // The lambda captures cap, so each FirstOrDefault re-runs the filter against the
            // latest candidate rather than the first one.
            var elements = components.Where(c => string.Equals(c.Caption, cap, StringComparison.CurrentCultureIgnoreCase));
            while (elements.FirstOrDefault() != null)
            {
                cap = GetNextName(cap, oldSheme);
            }

            return cap;
        }
    }
}
