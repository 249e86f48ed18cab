/*
 * Builds a nested menu of available diagram analyses from DiagramCollection.Availables, whose keys
 * are backslash-separated menu paths and whose values are analysis types. AddToMenu walks each
 * path, reusing submenus already created for a segment and creating missing ones, and tags each
 * new leaf with its type for the shared click handler. Once all entries are added, tags are
 * removed from every item that has children, so only leaves keep a Tag.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Reflection;
using BriveVik.Common.Strings;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Mapbased;

namespace BriveVik.Easymap.App.Analysen.Diagrammanalysen
{
    public static class Diagrammanalysenliste
    {
        /// <summary>
        /// Searches direct children only, matching a Tag equal to the segment string; leaves tagged
        /// with a Type never match, so a segment never reuses a leaf.
        /// </summary>
        static ToolStripMenuItem FindTaggedItem(ToolStripMenuItem tsmi, string tag)
        {
            foreach (var itm in tsmi.DropDownItems)
            {
                if (object.Equals(((ToolStripItem)itm).Tag, tag))
                {
                    if (itm is ToolStripMenuItem)
                        return (itm as ToolStripMenuItem);
                }
            }

            return null;
        }

        static void RemoveTagsForParentItems(ToolStripMenuItem tsmi)
        {
            foreach (var itm in tsmi.DropDownItems)
            {
                var mi = itm as ToolStripMenuItem;

                if (mi?.DropDownItems?.Count > 0)
                {
                    mi.Tag = null;
                    RemoveTagsForParentItems(mi);
                }
            }
        }

        public static void AddToMenu(ToolStripMenuItem tsmi, EventHandler commonEventHandler)
        {
            var list = DiagramCollection.Availables;
            foreach (var kv in list)
            {
                // A Separator key adds a divider at the top level of tsmi.
                if (kv.Key.Equals("Separator"))
                    tsmi.DropDownItems.Add(new ToolStripSeparator());
                else
                {
                    string path = kv.Key;
                    Type t = kv.Value;
                    if (t != null)
                    {
                        // The type's static Icon, if it is an Image, is given to every item
                        // created along this path, including new parent submenus.
                        var tag = StaticProperties.GetStaticPropertyValue(t, "Icon") as System.Drawing.Image;

                        if (path == null)
                            path = t.Name;

                        ToolStripMenuItem l = tsmi;
                        string[] path_items = path.Split('\\');
                        // Example: keys "A\\B" and "A\\C" create one item A tagged "A" with B and
                        // C below it; the second path finds A by its tag instead of adding
                        // another.
                        for (int i = 0; i < path_items.Length; i++)
                        {
                            var last_tsmi = FindTaggedItem(l, path_items[i]);
                            if (last_tsmi == null)
                            {
                                string disp_name = MenueStringHelper.GetMenueString(l.DropDownItems, path_items[i]);
                                last_tsmi = (ToolStripMenuItem)l.DropDownItems.Add(disp_name, tag, commonEventHandler);
                                // Only an item newly created for the last segment gets the
                                // ellipsis and the Type tag; an existing item found there is left
                                // unchanged.
                                if (i == path_items.Length - 1)
                                {
                                    last_tsmi.Text = last_tsmi.Text += "...";
                                    last_tsmi.Tag = t;
                                }
                                else
                                    last_tsmi.Tag = path_items[i];
                            }
                            l = last_tsmi;
                        }
                    }
                }
            }

            RemoveTagsForParentItems(tsmi);
        }
    }
}
