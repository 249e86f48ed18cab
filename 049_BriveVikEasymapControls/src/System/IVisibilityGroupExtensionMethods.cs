/*
 * Implements visibility groups for windowless components: members that share a uniform group name
 * are shown or hidden together, and showing a member of an exclusive group hides the other members
 * of that group. The accessors read and write the group names through IVisibilityGroup, and return
 * null or do nothing for components without it. SetGroupVisibility first runs the uniform pass,
 * which collects the exclusive keys of the components it made visible, then hides the rivals it
 * finds by searching from the root. Group names match ignoring case.
 */
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents;
using BriveVik.Easymap.Controls.WindowlessComponents.Interfaces;

namespace System
{
    public static class IVisibilityGroupExtensionMethods
    {
        public static string GroupExclusive(this WindowlessComponent wc)
        {
            return (wc as IVisibilityGroup)?.GroupExclusive;
        }

        public static void GroupExclusive(this WindowlessComponent wc, string value)
        {
            if (wc is IVisibilityGroup igs)
            {
                igs.GroupExclusive = value;
            }
        }

        public static string GroupUniform(this WindowlessComponent wc)
        {
            return (wc as IVisibilityGroup)?.GroupUniform;
        }

        public static void GroupUniform(this WindowlessComponent wc, string value)
        {
            if (wc is IVisibilityGroup igs)
            {
                igs.GroupUniform = value;
            }
        }

        /// <summary>
        /// Sets wc and its uniform partners under wc.Root to bVisible; when showing, it records the
        /// first component seen for each non-empty exclusive key.
        /// </summary>
        private static void SetUniformVisible(this WindowlessComponent wc, bool bVisible, Dictionary<string, WindowlessComponent> exclusiveGroups)
        {
            if (wc == null)
            {
                return;
            }

            wc.Visible = bVisible;
            var key=wc.GroupExclusive();
            if (bVisible && !string.IsNullOrEmpty(key) && !exclusiveGroups.ContainsKey(key))
            {
                exclusiveGroups.Add(key, wc);
            }
            var groupUniform = wc.GroupUniform();
            // FindGroupUniform yields nothing for a null or empty group, so in that case only wc
            // changes.
            foreach (var wc2 in FindGroupUniform(wc.Root, groupUniform, wc))
            {
                wc2.Visible = bVisible;
                var key2 = wc2.GroupExclusive();
                if (bVisible && !string.IsNullOrEmpty(key2) && !exclusiveGroups.ContainsKey(key2))
                {
                    exclusiveGroups.Add(key2, wc2);
                }
            }
        }

		/// <summary>
		/// Example: showing A (exclusive "x", uniform "u") also shows B (uniform "u"), then hides
		/// every other "x" member and that member's uniform partners.
		/// </summary>
		public static void SetGroupVisibility(this WindowlessComponent wc, bool bVisible)
        {
            if(wc == null)
            {
                return;
            }

            var exclusiveGroups = new Dictionary<String, WindowlessComponent>();
            // Keys are recorded only when showing, so the hide pass leaves exclusiveGroups2 empty
            // and does not follow exclusive groups any further.
            var exclusiveGroups2 = new Dictionary<String, WindowlessComponent>();

            // 1. Wc und alle UniformGroups anschalten und exclusive groups sammeln
            wc.SetUniformVisible(bVisible, exclusiveGroups);

            // When bVisible is false nothing is collected, so this loop does not run.
            foreach(var eg in exclusiveGroups)
            {
                // The recorded component is excluded so that it stays visible.
                var LayerWidgets = wc.Root.FindGroupExclusive(eg.Key, eg.Value);
                foreach(var lw2 in LayerWidgets)
                {
                    lw2.SetUniformVisible(false, exclusiveGroups2);
                }
            }
        }

        /// <summary>
        /// Lazily yields every component in the tree under c whose exclusive group matches, except
        /// exclude.
        /// </summary>
        public static IEnumerable<WindowlessComponent> FindGroupExclusive(this ILTComponent c, string groupExclusive, WindowlessComponent exclude = null)
        {
            if (!(c is WindowlessComponent))
            {
                yield break;
            }

            if (string.IsNullOrEmpty(groupExclusive))
            {
                yield break;
            }

            foreach (var item in c.EnumerateTree().OfType<WindowlessComponent>())
            {
                // The match uses the invariant culture and ignores case, so "Base" and "base"
                // count as the same group.
                if (item != exclude && String.Equals((item.GroupExclusive()), groupExclusive, StringComparison.InvariantCultureIgnoreCase))
                {
                    yield return item;
                }
            }
        }

        public static IEnumerable<WindowlessComponent> FindGroupUniform(this ILTComponent c, string groupUniform, WindowlessComponent exclude = null)
        {
            if (!(c is WindowlessComponent))
            {
                yield break;
            }

            if (string.IsNullOrEmpty(groupUniform))
            {
                yield break;
            }

            foreach (var item in c.EnumerateTree().OfType<WindowlessComponent>())
            {
				if (item != exclude && String.Equals((item.GroupUniform()), groupUniform, StringComparison.InvariantCultureIgnoreCase))
                {
                    yield return item;
                }
            }
        }
    }
}
