using System;
using System.Windows.Forms;

namespace BriveVik.Common.CommandSupport.Controls
{
    /// <summary>
    /// Inserts command-bound items into menus and tool strips. The items are made by
    /// <see cref="ToolstripItemFactory"/>, which callers may swap for a while.
    /// </summary>
    public static class Helper
    {
        public enum ItemTypes
        {
            MenuItem,
            Toolbar,
            DropDownButton,
        }

        public class InsertCommandItemArgs
        {
            public Command Command { get; set; }

            public ItemTypes ItemType { get; set; }

            public ToolStripItemCollection Items { get; set; }

            /// <summary>
            /// Index in <see cref="Items"/>; larger values append.
            /// </summary>
            public int InsertPosition { get; set; }
        }

        private static IToolstripItemFactory s_factory = DefaultToolstripItemFactory.Instance;

        /// <summary>
        /// Factory for new items; setting null restores the default one.
        /// </summary>
        public static IToolstripItemFactory ToolstripItemFactory
        {
            get { return s_factory; }
            set { s_factory = value ?? DefaultToolstripItemFactory.Instance; }
        }

        public static ToolStripItem InsertCommandItem(InsertCommandItemArgs args)
        {
            if (args == null)
                throw new ArgumentNullException(nameof(args));
            if (args.Command == null)
                throw new ArgumentNullException(nameof(args.Command));

            ToolStripItem item;
            switch (args.ItemType)
            {
                case ItemTypes.Toolbar:
                    item = ToolstripItemFactory.CreateToolstripButton(args.Command);
                    break;
                case ItemTypes.DropDownButton:
                    item = ToolstripItemFactory.CreateToolStripDropDownButton(args.Command);
                    break;
                default:
                    item = ToolstripItemFactory.CreateToolstripMenuItem(args.Command);
                    break;
            }

            if (args.Items != null)
            {
                int pos = Math.Max(0, Math.Min(args.InsertPosition, args.Items.Count));
                args.Items.Insert(pos, item);
            }
            return item;
        }

        /// <summary>
        /// A menu item bound to the command, made by <see cref="ToolstripItemFactory"/>.
        /// </summary>
        public static ToolStripItem CreateMenuItem(Command command)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));
            return ToolstripItemFactory.CreateToolstripMenuItem(command);
        }

        /// <summary>
        /// Brings the item (and its sub-items) up to the state of its command.
        /// </summary>
        public static void Update(this ToolStripItem item)
        {
            item.UpdateCommandState();
        }
    }
}
