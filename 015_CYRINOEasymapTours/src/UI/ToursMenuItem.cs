/*
 * Menu item whose dropdown holds the tour commands for a document. The constructor stores the
 * strip and document, then calls Build, which adds two commands, inserts a menu item for each
 * through the map view context menu helper, and places separators where the command category
 * changes. Each time the dropdown opens, every command is refreshed with Update(null), and Dispose
 * disposes and clears all commands.
 */
namespace CYRINO.Easymap.Tours.UI
{
    using CYRINO.Easymap.Tours.Commands;
    using BriveVik.Common.CommandSupport;
    using static BriveVik.Common.CommandSupport.Controls.Helper;
    using BriveVik.Easymap.App.Doc;
    using BriveVik.Easymap.App.ControlUI.ContextMenus;
    using BriveVik.Easymap.Controls;
    using MapViewHelper = BriveVik.Easymap.Controls.MapViewHelper;
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Tourmenü.
    /// </summary>
    public class ToursMenuItem : ToolStripMenuItem
    {
        #region Private Fields
        private System.ComponentModel.IContainer components;
        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="strip">ToolStrip.</param>
        /// <param name="doc">Dokument.</param>
        public ToursMenuItem(ToolStrip strip, EMDocument doc)
            : base()
        {
            this.InitializeComponent();

            this.Document = doc;
            this.Strip = strip;

            this.Build();
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Enthält alle Befehle, die diesem Menü zugeordnet sind.
        /// </summary>
        public CommandCollection MenuCommands { get; private set; } = new CommandCollection();

        /// <summary>
        /// Dokument.
        /// </summary>
        public EMDocument Document { get; private set; }

        /// <summary>
        /// ContextMenu.
        /// </summary>
        public ToolStrip Strip { get; private set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Baut das Menü neu, wenn sich die Befehle geändert haben.
        /// </summary>
        public void Build()
        {
            // Build appends to MenuCommands without clearing it, so each call adds two more
            // commands and their items.
            this.MenuCommands.Add(new CreateUtilizationCommand(this.Document));
            this.MenuCommands.Add(new CreateWorkloadCommand(this.Document));

            var contextMenu = this.Strip;
            for (var i = 0; i < this.MenuCommands.Count; i++)
            {
                var command = this.MenuCommands[i];
                // Each item is appended at the end of this item's dropdown; the result is null
                // when the helper does not return a ToolStripMenuItem.
                var newItem = MapViewHelper.MapViewContextMenu.InsertCommandItem(contextMenu, this.DropDownItems, command, null, this.DropDownItems.Count) as ToolStripMenuItem;
                // A separator is added only from the second command on, and only when its category
                // differs from the previous one. With categories A, A and B, only the third item
                // gets one.
                if (i > 0 && newItem != null && !CommandComparer.Instance.CategoryEquals(this.MenuCommands[i - 1], command))
                {
                    // If the new item was placed under another dropdown item, the separator goes
                    // directly before it in that list, but not when it would be at the top (index
                    // 0).
                    var parentMenu = newItem == null ? null : newItem.OwnerItem as ToolStripDropDownItem;
                    if (parentMenu != null)
                    {
                        int index = parentMenu.DropDownItems.IndexOf(newItem);
                        if (index >= 1)
                        {
                            parentMenu.DropDownItems.Insert(index, new ToolStripSeparator());
                        }
                    }
                    else
                    {
                        // Otherwise the separator goes just before the last entry of this
                        // dropdown, which is the item that was just appended.
                        this.DropDownItems.Insert(this.DropDownItems.Count - 1, new ToolStripSeparator());
                    }
                }
            }
        }
        #endregion Public Methods

        #region Private Methods

        private void ToursMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            foreach (var command in this.MenuCommands)
            {
                // Each command refreshes its state right before the dropdown is shown.
                command.Update(null);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The commands are disposed and the collection is cleared, so this menu does not
                // keep any of them.
                this.components?.Dispose();

                foreach (Command command in this.MenuCommands)
                {
                    command.Dispose();
                }

                this.MenuCommands.Clear();
            }
            base.Dispose(disposing);

            this.Document = null;
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToursMenuItem));
            resources.ApplyResources(this, "$this");
            this.DropDownOpening += new System.EventHandler(this.ToursMenuItem_DropDownOpening);
        }
        #endregion Private Methods
    }
}
