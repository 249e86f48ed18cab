using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.CommandSupport.Controls;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.Controls.MapView_.Commands.Edit;
using BriveVik.Easymap.Controls.Toolstrips;
using BriveVik.WindowlessComponents;
using ItemTypes = BriveVik.Common.CommandSupport.Controls.Helper.ItemTypes;
using CommandItemHelper = BriveVik.Common.CommandSupport.Controls.Helper;

namespace BriveVik.Easymap.Controls.MapViewHelper
{
    /// <summary>
    /// Context menu of a map view for the objects in <see cref="SelectedObjects"/>: the commands of
    /// the objects (for several objects only the commands all of them offer and that support
    /// multiple selection; such an item runs the command of every object; a parent's command they
    /// share goes in once and runs once), and a delete entry when
    /// <see cref="DeleteObjectProc"/> is set and all of them can be deleted. The menu is built
    /// on the first access to <see cref="ContextMenu"/>; disposing this object disposes the menu.
    /// Also holds the helpers that put command items into menus and tool strips.
    /// </summary>
    public class MapViewContextMenu : IDisposable
    {
        private readonly EasyMapContainerCtrl m_map;
        private readonly IServiceProvider m_serviceProvider;
        private ContextMenuStrip m_contextMenu;

        public MapViewContextMenu(EasyMapContainerCtrl map, IServiceProvider serviceProvider)
        {
            m_map = map;
            m_serviceProvider = serviceProvider;
        }

        /// <summary>
        /// The objects the menu is for.
        /// </summary>
        public List<ILTComponent> SelectedObjects { get; } = new List<ILTComponent>();

        /// <summary>
        /// Deletes the given objects; without it the menu has no delete entry.
        /// </summary>
        public LTComponentsProc DeleteObjectProc { get; set; }

        /// <summary>
        /// Where the menu was opened, in the map view's coordinates.
        /// </summary>
        public BriveVik.Drawing.Point ContextMenuLocation { get; set; }

        /// <summary>
        /// The menu, built from the selected objects on first access.
        /// </summary>
        public ContextMenuStrip ContextMenu
        {
            get
            {
                if (m_contextMenu == null)
                    m_contextMenu = BuildMenu();
                return m_contextMenu;
            }
        }

        private ContextMenuStrip BuildMenu()
        {
            var menu = new EMContextMenuStrip();
            var objects = SelectedObjects.Where(o => o != null && !o.Deleted).ToArray();

            if (objects.Length == 1)
            {
                foreach (Command cmd in GetCommands(objects[0]))
                {
                    cmd.Update(m_map);
                    if (!cmd.Visible) continue;
                    InsertCommandItem(menu, menu.Items, WithMultiCommand(cmd, new[] { cmd }), null, menu.Items.Count);
                }
            }
            else if (objects.Length > 1)
            {
                foreach (Command first in GetCommands(objects[0]))
                {
                    var all = objects.Select(o => GetCommands(o).FirstOrDefault(c => c.Name == first.Name)).ToArray();
                    if (all.Any(c => c == null)) continue;
                    // A parent's command shown for its children is one command for all of them: it goes in once and runs once,
                    // on its own object, so it needs no multiple selection support (Suchen on the districts' layer).
                    all = all.Distinct().ToArray();
                    if (all.Length > 1 && !first.SupportsMultiselect) continue;
                    foreach (var c in all) c.Update(m_map);
                    if (!all.All(c => c.Visible)) continue;
                    if (first is ICustomMultiCommandProvider || all.Length == 1)
                    {
                        InsertCommandItem(menu, menu.Items, WithMultiCommand(first, all), null, menu.Items.Count);
                        continue;
                    }
                    var item = new ToolStripMenuItem(first.Text, first.Image) { Enabled = all.All(c => c.Enabled) };
                    item.Click += async (s, e) =>
                    {
                        foreach (var c in all)
                            await c.ExecuteAsync(m_map);
                    };
                    menu.Items.Add(item);
                }
            }

            if (DeleteObjectProc != null && objects.Length > 0 && objects.All(CommandDelete.CanDelete))
            {
                if (menu.Items.Count > 0) menu.Items.Add(new ToolStripSeparator());
                var delete = new ToolStripMenuItem("Löschen");
                delete.Click += (s, e) => DeleteObjectProc(objects);
                menu.Items.Add(delete);
            }

            menu.RemoveDuplicateSeparators();
            foreach (ToolStripItem item in menu.Items)
                CheckGroupItemVisibility(item);
            return menu;
        }

        /// <summary>
        /// A command that makes its own multi-command (one with a list of targets as sub-items, say) goes in
        /// through it, for the commands of all the objects.
        /// </summary>
        private static Command WithMultiCommand(Command first, IEnumerable<Command> all)
        {
            var provider = first as ICustomMultiCommandProvider;
            if (provider == null)
                return first;
            MultiCommand multi = provider.CreateMultiCommand();
            foreach (Command c in all)
                multi.Add(c);
            return multi;
        }

        private static IEnumerable<Command> GetCommands(ILTComponent component)
        {
            // Each name once, the nearest object's command: a group layer carries its layers' commands under their names.
            var names = new HashSet<string>();
            var commands = (component as ICommandSupport)?.Commands;
            if (commands != null)
            {
                foreach (Command c in commands)
                {
                    if (c != null && names.Add(c.Name)) yield return c;
                }
            }
            // Then the commands its parents mark to be shown for their children ([ShowForChilds]), e.g. a
            // layer's "Markierung zuordnen" for its selected areas.
            for (var parent = (component as WindowlessComponent)?.Parent; parent != null; parent = parent.Parent)
            {
                var parentCommands = (parent as ICommandSupport)?.Commands;
                if (parentCommands == null) continue;
                foreach (Command c in parentCommands)
                {
                    var mode = c == null ? ParentCommandModes.Hide : ShowForChildsAttribute.GetMode(c);
                    if ((mode == ParentCommandModes.ShowAsChildsCommand || mode == ParentCommandModes.ShowOnlyAsChildsCommand) && names.Add(c.Name))
                        yield return c;
                }
            }
        }

        /// <summary>
        /// Puts an item for the command into items at insertPosition (larger values append): a menu
        /// item, a tool bar button or a drop-down button. A given image replaces the command's own.
        /// The owner strip takes over the command's shortcut handling through the item.
        /// </summary>
        public static ToolStripItem InsertCommandItem(ToolStrip owner, ToolStripItemCollection items, Command cmd, Image image, int insertPosition, ItemTypes itemType = ItemTypes.MenuItem)
        {
            // A command that makes its own menu item (with its sub-items) puts that in.
            var custom = itemType == ItemTypes.MenuItem ? cmd as BriveVik.Common.Controls.CommandSupport.ICommandCustomToolStripItem : null;
            ToolStripItem customItem = custom?.CreateToolStripMenuItem();
            if (customItem != null)
            {
                items = items ?? owner?.Items;
                items?.Insert(Math.Max(0, Math.Min(insertPosition, items.Count)), customItem);
                if (image != null)
                    customItem.Image = image;
                return customItem;
            }
            var item = CommandItemHelper.InsertCommandItem(new CommandItemHelper.InsertCommandItemArgs
            {
                Command = cmd,
                Items = items ?? owner?.Items,
                InsertPosition = insertPosition,
                ItemType = itemType,
            });
            if (image != null)
                item.Image = image;
            return item;
        }

        /// <summary>
        /// A group item (an item with sub-items) is shown only when at least one of its sub-items,
        /// separators aside, is available; sub-groups are checked first.
        /// </summary>
        public static void CheckGroupItemVisibility(ToolStripItem tsi)
        {
            var group = tsi as ToolStripDropDownItem;
            if (group == null || !group.HasDropDownItems)
                return;
            foreach (ToolStripItem sub in group.DropDownItems)
                CheckGroupItemVisibility(sub);
            group.DropDown.RemoveDuplicateSeparators();
            group.Available = group.DropDownItems.Cast<ToolStripItem>().Any(i => !(i is ToolStripSeparator) && i.Available);
        }

        /// <summary>
        /// All components under the point (in the host's coordinates) below the root that a click
        /// there could select, in the order the click tries them: children before their container,
        /// the topmost first.
        /// </summary>
        public static List<WindowlessComponent> GetMultiselectList(WindowlessRoot root, BriveVik.Drawing.Point location)
        {
            if (root == null)
                return new List<WindowlessComponent>();
            var args = new GetAtEventArgs(EventArgs.Empty, new BriveVik.Drawing.PointF(location.X, location.Y), MessageTypes.Select);
            root.GetAt(args);
            args.Objects.Remove(root);
            return args.Objects;
        }

        public void Dispose()
        {
            m_contextMenu?.Dispose();
            m_contextMenu = null;
        }
    }
}
