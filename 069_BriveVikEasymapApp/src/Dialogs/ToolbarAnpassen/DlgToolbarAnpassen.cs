/*
 * A toolbar customization dialog with a single page. On load it builds one Entry for each
 * available command and for each non-command toolstrip item, marks the ones currently present or
 * visible on the toolbar as checked, sorts them by SortIndex and hands them to the page. When the
 * dialog closes, it copies the page's selection into the list returned by SelectedItems. Callers
 * then use Find to locate existing toolbar items for entries, and CreateFromEntry to make new
 * command-bound buttons. CommandSupport, CurrentToolStripItems, NonCommandItems and
 * ResolveCategoryCallback should be set before the dialog is shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Help;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.CommandSupport;
using BriveVik.Common;
using BriveVik.Common.CommandSupport.Controls;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.App.ControlUI.ContextMenus;

namespace BriveVik.Easymap.App.Dialogs.ToolbarAnpassen
{
    [LTHelp("Dialog_Massstab_Editieren")]
    public class DlgToolbarAnpassen : WizardDialog
    {
        /// <summary>
        /// Command lookup by name, used for building entries, sort indices, CreateFromEntry and
        /// GetCategory.
        /// </summary>
        ICommandSupport m_cmdSupport = null;
        IEnumerable<ToolStripItem> m_nonCommandItems;
        /// <summary>
        /// The items currently on the toolbar. ChaeckEntry compares entries against them, and while
        /// this is null every entry is unchecked.
        /// </summary>
        IEnumerable<ToolStripItem> m_currentToolStripItems = null;
        PageToolbarAnpassen m_page = new PageToolbarAnpassen();
        /// <summary>
        /// Replaces each backslash separator in a category path.
        /// </summary>
        public string SubCategoryDelimiter = @"►";
        /// <summary>
        /// Stays empty until OnClosing copies the page's selection into it.
        /// </summary>
        List<Entry> m_result = new List<Entry>();

        public DlgToolbarAnpassen()
        {
            Pages.Add(m_page);
            WizardMode = WizardModes.WizardModeLite;
            UsePageCaptionAsTitle = true;
        }

        public ICommandSupport CommandSupport
        {
            get { return m_cmdSupport; }
            set { m_cmdSupport = value; }
        }

        public IEnumerable<ToolStripItem> NonCommandItems
        {
            get { return m_nonCommandItems; }
            set { m_nonCommandItems = value; }
        }

        public IEnumerable<ToolStripItem> CurrentToolStripItems
        {
            get { return m_currentToolStripItems; }
            set
            {
                m_currentToolStripItems = value;
            }
        }

        public ResolveCategory ResolveCategoryCallback
        {
            get;
            set;
        }

        public enum SubCategoryModes
        {
            Default = 0,
            IncludeInName = 1,
        }

        public SubCategoryModes SubCategoryMode { get; set; }

        /// <summary>
        /// Default mode only swaps separators, so "A\B\C" becomes "A►B►C". IncludeInName keeps the
        /// first segment as category and moves the rest in front of the caption. For example,
        /// category "A\B\C" with caption "X" gives category "A" and caption "B►C►X". A caption that
        /// itself contains a backslash after its first character is cut to the text after it first.
        /// A category without a backslash is left unchanged.
        /// </summary>
        private void InitSubcategories(Entry e)
        {
            if (string.IsNullOrEmpty(e.Category))
                return;
            if (SubCategoryMode == SubCategoryModes.Default)
            {
                e.Category = e.Category.Replace(@"\", SubCategoryDelimiter);
                return;
            }
            else
            {
                int pos = e.Category.IndexOf('\\');
                if (pos < 0)
                    return;
                string sub = e.Category.Substring(pos + 1);
                sub = sub.Replace(@"\", SubCategoryDelimiter);
                sub = sub.TrimStart('\t');
                int posCap = e.Caption.IndexOf('\\');
                if (posCap > 0)
                    e.Caption = e.Caption.Substring(posCap + 1);
                e.Caption = sub + SubCategoryDelimiter + e.Caption;
                e.Category = e.Category.Substring(0, pos);
            }
        }

        /// <summary>
        /// Toolstrip-item entries match by item Name and count as checked when visible or
        /// externally controlled. Command entries count as checked when any command-bound item on
        /// the current toolbar is bound to a command of that name.
        /// </summary>
        private bool ChaeckEntry(Entry e)
        {
            if (this.CurrentToolStripItems == null)
                return false;

            if (e.EntrySource == EntrySources.ToolStripItem)
            {
                ToolStripItem itm = CurrentToolStripItems.Where(_itm => _itm.Name == e.Key).FirstOrDefault();
                if (itm == null)
                    return false;
                else
                {
                    // Prüfung auf ExternalControlledVisibility
                    if (ExternalControlledToolbarItemRegistry.IsVisibilityExternalControlled(this, itm))
                        return true;
                    return itm.Visible;
                }
            }
            else
            {
                var cmdNames = CurrentToolStripItems
                        .Where(_itm => _itm is ICommandBoundToolstripItem)
                        .Cast<ICommandBoundToolstripItem>()
                        .Select(_ci => _ci.Command?.Name);
                return cmdNames.Contains(e.Key);
            }
        }

        /// <summary>
        /// Toolstrip-item entries and unknown commands get int.MaxValue, which sorts them after
        /// everything else. Otherwise a MainFormCommand supplies its own SortIndex, and other
        /// commands get the default ordinal.
        /// </summary>
        private int GetSortIndex(Entry e)
        {
            if (e.EntrySource == EntrySources.Command)
            {
                var cmd = CommandSupport?.Commands?[e.Key];
                if (cmd == null)
                    return int.MaxValue;
                var mfc = cmd as MainFormCommands.MainFormCommand;
                if (mfc != null)
                    return mfc.SortIndex;
                int defSortIndex = CommandComparer.GetDefaultOrdinal(cmd);
                return defSortIndex;
            }
            else
                return int.MaxValue;
        }

        /// <summary>
        /// This is a lazy iterator, so the work runs only when OnLoad's ToArray enumerates it.
        /// NonCommandItems is enumerated only when CommandSupport is set, and in that case it must
        /// not be null.
        /// </summary>
        private IEnumerable<Entry> GetAvailableEntries()
        {
            var scale = System.Windows.Forms.HighDPIExtensionMethods.GetAutoScaleFactor((ToolStrip)null);
            IconProviderArgs ea = new IconProviderArgs((new System.Drawing.Size(16, 16)).Scale(scale).FromGDI(), m_page.BackColor.FromGDI(), BriveVik.Drawing.Winforms.WinformsFactory.Default);
            if (CommandSupport != null)
            {
                // The commands are copied into an array before iterating, and unavailable commands
                // are skipped.
                foreach (var cmd in CommandSupport.Commands.ToArray())
                {
                    if (cmd.Available)
                    {
                        Entry entry = new Entry();
                        TraceHelper.Assert(!string.IsNullOrEmpty(cmd.Text));
                        entry.Caption = cmd.Text;

                        if (ResolveCategoryCallback != null)
                            entry.Category = ResolveCategoryCallback(cmd, null);
                        // This is a no-op when no callback is set, because the category stays
                        // null.
                        InitSubcategories(entry);

                        var xcmd = cmd as XamlCommand;
                        if (xcmd != null)
                            entry.IconProvider = xcmd.IconProvider;
                        // Key and EntrySource must be set before ChaeckEntry and GetSortIndex run,
                        // since both read them.
                        entry.Key = cmd.Name;
                        entry.EntrySource = EntrySources.Command;
                        entry.Checked = ChaeckEntry(entry);
                        entry.SortIndex = GetSortIndex(entry);
                        entry.Enabled = true;
                        yield return entry;
                    }
                }

                // Non-command items get no subcategory processing. They take their sort position
                // from MergeIndex and are disabled, except text boxes.
                foreach (ToolStripItem itm in NonCommandItems)
                {
                    Entry entry = new Entry();
                    entry.Caption = itm.Text;
                    if (ResolveCategoryCallback != null)
                        entry.Category = ResolveCategoryCallback(null,itm);
                    if (itm is IIconProvider)
                        entry.IconProvider = (IIconProvider)itm;
                    else
                        entry.IconProvider = new StaticImageIconProvider(itm.Image.FromGDI());
                    entry.Key = itm.Name;
                    entry.EntrySource = EntrySources.ToolStripItem;
                    entry.Checked = ChaeckEntry(entry);
                    entry.SortIndex = itm.MergeIndex;
                    entry.Enabled = false;
                    // Combo and text boxes get a fixed icon and a caption made of a resource text
                    // plus the tooltip in quotes, because their own Text is not a useful label.
                    if (itm is ToolStripComboBox || itm is TypeDescriptionToolStripComboBox)
                    {
                        entry.IconProvider = new StaticImageIconProvider( _args => XamlImageCache.Instance.GetBitmap("ComboBox_16xMD", Common.Resources.ComboBox_16xMD, _args.Size, _args.BackColor));
                        entry.Caption = Common.Resources.TextCombobox + " \"" + itm.ToolTipText + "\"";
                    }
                    else if (itm is ToolStripTextBox)
                    {
                        entry.IconProvider = new StaticImageIconProvider(_args => 
                            XamlImageCache.Instance.GetBitmap("Textbox", Common.Resources.Textbox, _args.Size, _args.BackColor));
                        entry.Caption = Common.Resources.TextTextbox + " \"" + itm.ToolTipText + "\"";
                        entry.Enabled = true;
                    }

                    yield return entry;
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Only the exact Shift+Ctrl combination while loading shows everything. Otherwise
            // entries without an icon provider are dropped.
            bool bShowAll = Control.ModifierKeys == (Keys.Shift | Keys.Control);
            var source = GetAvailableEntries();
            if (!bShowAll)
                source = source.Where(_itm => _itm.IconProvider != null);
            // OrderBy is stable, so entries with equal SortIndex keep enumeration order: commands
            // before non-command items.
            m_page.AvailableItems = source.OrderBy(_e => _e.SortIndex).ToArray();
            base.OnLoad(e);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // The page selection is captured on every close, whatever the dialog result.
            m_result = m_page.SelectedItems.ToList();
            base.OnClosing(e);
        }

        public IEnumerable<Entry> SelectedItems
        {
            get { return m_result; }
        }

        /// <summary>
        /// Returns the first matching item, or null if none matches. Toolstrip-item entries match
        /// by item Name, and command entries match by the name of the bound command. Items that are
        /// not command-bound never match a command entry.
        /// </summary>
        public static ToolStripItem Find(IEnumerable<ToolStripItem> items, Entry e)
        {
            foreach (ToolStripItem itm in items)
            {
                if (e.EntrySource == EntrySources.ToolStripItem)
                {
                    if (itm.Name == e.Key)
                        return itm;
                }
                var cmdIis = itm as ICommandBoundToolstripItem;
                if (e.EntrySource == EntrySources.Command)
                {
                    if (cmdIis?.Command?.Name == e.Key)
                        return itm;
                }
            }
            return null;
        }

        /// <summary>
        /// Only command entries can become buttons. The new button is named "AutoCreated_Cmd_" plus
        /// the key, is bound to the command, and takes the entry's SortIndex as MergeIndex. It
        /// throws if CommandSupport is missing or the command is unknown.
        /// </summary>
        public ToolStripItem CreateFromEntry(Entry e)
        {
            if (e.EntrySource != EntrySources.Command)
                throw new NotSupportedException("Nur für Befehlsgebundene Schaltflächen möglich.");

            CommandBoundToolstripButton ti = new CommandBoundToolstripButton();
            ti.Name = string.Format("AutoCreated_Cmd_{0}", e.Key);

            if (CommandSupport == null)
                throw new InvalidOperationException("CommandSupport == null");

            var cmd = CommandSupport.Commands[e.Key];

            if (cmd == null)
                throw new InvalidOperationException("Command not found");
            ti.Command = cmd;
            ti.MergeIndex = e.SortIndex;
            return ti;
        }

        /// <summary>
        /// Unlike entry building, this ignores ResolveCategoryCallback. It returns null for
        /// toolstrip items, and otherwise returns the command's own or default category.
        /// CommandSupport must be set.
        /// </summary>
        public string GetCategory(Entry e)
        {
            if (e.EntrySource == EntrySources.ToolStripItem)
                return null;
            var cmd = CommandSupport.Commands[e.Key];
            if (cmd == null)
                throw new InvalidOperationException("Command not found");
            MainFormCommands.MainFormCommand mainFormCommand = cmd as MainFormCommands.MainFormCommand;
            if (mainFormCommand != null)
                return mainFormCommand.Category;
            return CommandComparer.GetDefaultKategorie(cmd);
        }
    }

}
