/*
 * Merges the menu, status and tool strips of hosted components into the main form's strips and
 * takes them out again. Initialize removes embeddable strips from their parent controls, and
 * Activate then attaches or detaches a component. When ToolStripManager.Merge declines a menu,
 * MergeByHand moves the items by text and keeps an undo action per strip in m_HandMerges; these
 * are run and rebuilt as pages' menus come and go. InsertMapViewCommandBoundMenuItemsAsFixedItems
 * rebinds a temporary MapView menu to the main form's CurrentMapViewCommand wrappers and merges it
 * in for good. StatusBarSupport sets status text and progress on the strip named statusStrip.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.CommandSupport.Controls;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.App.MainFormCommands;
using MainFormCommand = BriveVik.Easymap.App.MainFormCommands.MainFormCommand;
using ILTMenuStripSupport = BriveVik.Common.Winforms.ComponentModel.ILTMenuStripSupport;
using ILTStatusStripSupport = BriveVik.Common.Winforms.ComponentModel.ILTStatusStripSupport;
using ILTToolStripSupport = BriveVik.Common.Winforms.ComponentModel.ILTToolStripSupport;

namespace BriveVik.Easymap.App.MenuSupport
{
    public sealed class MenuSupport : IDisposable
    {
        /// <summary>
        /// Cleared by Dispose; members that read it afterwards would fail on null.
        /// </summary>
        private IEMMainForm m_MainForm;

        public MenuSupport(IEMMainForm mainForm)
        {
            m_MainForm = mainForm;
        }

        private ToolStrip FindToolStrip(string Name)
        {
            // Returns the first strip with that name, or null if there is none.
            foreach(ToolStrip ts in m_MainForm.ToolStrips)
            {
                if(ts.Name == Name)
                    return ts;
            }
            return null;
        }

        private int GetNextPos()
        {
            // One pixel past the rightmost right edge: strips with Right 120 and 300 give 301; no
            // strips give 0.
            int nPos = 0;
            foreach(ToolStrip ts in m_MainForm.ToolStrips)
            {
                if(nPos < ts.Right)
                    nPos = ts.Right + 1;
            }
            return nPos;
        }

        static void DumpMenuStrip(ToolStripItemCollection tsic, string s)
        {
            // A null collection ends the recursion; each level adds three spaces to the prefix.
            if(tsic == null)
                return;

            foreach(ToolStripItem tsi in tsic)
            {
                if(tsi is ToolStripMenuItem)
                {
                    ToolStripMenuItem tsmi = (ToolStripMenuItem)tsi;
                    DumpMenuStrip(tsmi.DropDownItems, s + "   ");
                }
            }
        }

        /// <summary>
        /// Static and shared by all instances; when true, Attach and Detach leave menus alone but
        /// still merge status strips.
        /// </summary>
        public static bool UseCommonMapViewMenuItems { get; set;}

        private CurrentMapViewCommand FindCurrentMapViewCommand(Command c, CommandCollection commands)
        {
            // Matches by wrapped command name and returns the first wrapper found, or null.
            foreach(Command commandItem in commands)
            {
                CurrentMapViewCommand mainFormCommand = commandItem as CurrentMapViewCommand;
                if(mainFormCommand != null && mainFormCommand.WrappedMapViewCommand != null)
                {
                    if(mainFormCommand.WrappedMapViewCommand.Name == c.Name)
                        return mainFormCommand;
                }
            }
            return null;
        }

        private Dictionary<string, Command> GetConvertLookup(CommandCollection commands)
        {
            Dictionary<string, Command> dict = new Dictionary<string, Command>();
            foreach(Command commandItem in commands)
            {
                CurrentMapViewCommand mainFormCommand = commandItem as CurrentMapViewCommand;
                if(mainFormCommand != null && mainFormCommand.WrappedMapViewCommand != null)
                {
                    // Keyed by the wrapped command's name; when two wrappers wrap commands of the
                    // same name, the later one wins.
                    dict[mainFormCommand.WrappedMapViewCommand.Name] = mainFormCommand;
                }
            }
            return dict;
        }

        private void ConvertCommandBoundMenuItemsRecursive(ToolStripItemCollection col, Dictionary<string, Command> lookup,
            Predicate<Command> skipCommand, Func<Command, Command> specialMappings)
        {
            // The count is read each pass; replacements remove one item and insert one, so indexes
            // stay valid.
            for(int i = 0; i < col.Count; i++)
            {
                var current = col[i] as ToolStripDropDownItem;
                if(current != null)
                {
                    // A submenu with children is recursed into and the submenu item itself is kept
                    // as it is, so only its leaf items are rebound.
                    if(current.DropDownItems.Count > 0)
                    {
                        ConvertCommandBoundMenuItemsRecursive(current.DropDownItems, lookup, skipCommand, specialMappings);
                        continue;
                    }
                }
                CommandBoundToolStripMenuItem cbtsmi = col[i] as CommandBoundToolStripMenuItem;
                if(cbtsmi == null || cbtsmi.Command == null)
                {
                    // Unbound items, except separators, become MatchOnly, so the merge only
                    // matches the main-menu item with the same text instead of adding a copy.
                    if(!(col[i] is ToolStripSeparator))
                    {
                        col[i].MergeAction = MergeAction.MatchOnly;
                    }
                }
                else
                {
                    Command c = null;
                    if(specialMappings != null)
                    {
                        // A special mapping wins over the lookup and is not passed through
                        // skipCommand.
                        c = specialMappings(cbtsmi.Command);
                    }
                    if(c == null)
                    {
                        lookup.TryGetValue(cbtsmi.Command.Name, out c);
                        // A lookup hit is dropped when skipCommand says so, and the item then
                        // falls through to MatchOnly.
                        if(c != null && skipCommand != null)
                        {
                            if(skipCommand(cbtsmi.Command))
                                c = null;
                        }
                    }
                    if(c == null)
                    {
                        col[i].MergeAction = MergeAction.MatchOnly;
                    }
                    else
                    {
                        // For a page command named X, the item is replaced at the same index by
                        // one bound to the ActiveMV_X wrapper, keeping the old merge action and
                        // index.
                        CommandBoundToolStripMenuItem newI = new CommandBoundToolStripMenuItem(c);
                        newI.MergeAction = col[i].MergeAction;
                        newI.MergeIndex = col[i].MergeIndex;
                        col.RemoveAt(i);
                        col.Insert(i, newI);
                    }
                }
            }
        }

        public void InsertMapViewCommandBoundMenuItemsAsFixedItems(CommandCollection commands, Predicate<Command> skipCommand, Func<Command, Command> specialMappings)
        {
            var lookup = GetConvertLookup(commands);
            {
                // The map view only supplies its menu layout and is disposed after the merge.
                using(var mv = new MapView())
                {
                    ConvertCommandBoundMenuItemsRecursive(mv.MenuStrip.Items, lookup, skipCommand, specialMappings);
                    ToolStripManager.Merge(mv.MenuStrip, m_MainForm.MainMenuStrip);
                    m_MainForm.MainMenuStrip.UpdateItems();
                }
            }
        }

        /// <summary>
        /// The menus put in by MergeByHand, each with what takes them out again.
        /// </summary>
        private readonly Dictionary<ToolStrip, Action> m_HandMerges = new Dictionary<ToolStrip, Action>();

        /// <summary>
        /// Mono's ToolStripManager.Merge merges a strip with one other only, and refuses a menu while the active page's
        /// menu is merged into the main menu (as the Gebietsplanung view's Bearbeiten). Its items are then put in as their
        /// MergeAction says: MatchOnly goes into the item of the same text, Replace takes the place of the item of the
        /// same text. Returns what puts them all back.
        /// </summary>
        private static Action MergeByHand(ToolStripItemCollection source, ToolStripItemCollection target)
        {
            // Each undo step is combined in front of the ones before it, so the undo runs the
            // steps newest first, the reverse of the merge order.
            Action takeOut = () => { };
            // Iterates over a copy because a Replace moves the item out of source into target.
            foreach(ToolStripItem item in new List<ToolStripItem>(System.Linq.Enumerable.Cast<ToolStripItem>(source)))
            {
                // Only the first target item with the same text counts; a source item that is
                // neither MatchOnly with a matching menu item nor Replace with a match is left
                // where it is.
                ToolStripItem match = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Cast<ToolStripItem>(target), t => t.Text == item.Text);
                if(match is ToolStripMenuItem && item is ToolStripMenuItem && item.MergeAction == MergeAction.MatchOnly)
                    takeOut = MergeByHand(((ToolStripMenuItem)item).DropDownItems, ((ToolStripMenuItem)match).DropDownItems) + takeOut;
                else if(match != null && item.MergeAction == MergeAction.Replace)
                {
                    // The item's position and the replaced item's owner are kept so the undo can
                    // put both back.
                    int index = source.IndexOf(item);
                    ToolStrip owner = match.Owner;
                    // Inserting before the match and then removing it puts the item exactly in the
                    // match's place.
                    target.Insert(target.IndexOf(match), item);
                    target.Remove(match);
                    takeOut = (Action)(() =>
                    {
                        // The replaced item goes back into its own menu (the page's), which is merged in again: put in by hand, the
                        // main menu would own it, and RevertMerge takes back only the items the page's menu owns (after a change of
                        // page it stayed, beside the next page's).
                        if(target.Contains(item))
                        {
                            // The replaced item is appended to its owner's items, not put back at
                            // its earlier position.
                            owner.Items.Add(match);
                            ToolStripManager.RevertMerge(item.Owner, owner);
                            ToolStripManager.Merge(owner, item.Owner);
                        }
                        // Whatever happened to the replaced item, the moved item goes back to its
                        // original index in source.
                        source.Insert(index, item);
                    }) + takeOut;
                }
            }
            return takeOut;
        }

        private void Attach(ILTComponent component)
        {
            if(!UseCommonMapViewMenuItems && component is ILTMenuStripSupport)
            {
                ILTMenuStripSupport toolbar = component as ILTMenuStripSupport;
                if(toolbar.MenuStrip != null && toolbar.EmbedMenuStrip)
                {
                    // When Merge declines the menu, the undo for the hand merge is stored under
                    // that menu strip.
                    if(!ToolStripManager.Merge(toolbar.MenuStrip, m_MainForm.MainMenuStrip))
                        m_HandMerges[toolbar.MenuStrip] = MergeByHand(toolbar.MenuStrip.Items, m_MainForm.MainMenuStrip.Items);
                    else // a page's menu: the menus taken out by hand when the page before went are put in again
                        foreach(ToolStrip handMerged in new List<ToolStrip>(m_HandMerges.Keys))
                            m_HandMerges[handMerged] = MergeByHand(handMerged.Items, m_MainForm.MainMenuStrip.Items);
                    // The main menu is refreshed after either route.
                    m_MainForm.MainMenuStrip.UpdateItems();
                }
            }
            if(component is ILTStatusStripSupport)
            {
                ILTStatusStripSupport toolbar = component as ILTStatusStripSupport;
                if(toolbar.StatusStrip != null && toolbar.EmbedStatusStrip)
                {
                    // Status strips are always merged through ToolStripManager; there is no manual
                    // fallback.
                    ToolStripManager.Merge(toolbar.StatusStrip, m_MainForm.StatusStrip);
                    m_MainForm.StatusStrip.UpdateItems();
                }
            }
        }

        private void Detach(ILTComponent component)
        {
            if(!UseCommonMapViewMenuItems && component is ILTMenuStripSupport)
            {
                ILTMenuStripSupport toolbar = component as ILTMenuStripSupport;
                if(toolbar.MenuStrip != null && toolbar.EmbedMenuStrip)
                {
                    Action takeOut;
                    // A hand-merged strip runs its undo once and is forgotten, so it is not merged
                    // in again.
                    if(m_HandMerges.TryGetValue(toolbar.MenuStrip, out takeOut) && m_HandMerges.Remove(toolbar.MenuStrip))
                        takeOut();
                    else // a page's menu: the menus put in by hand in the place of its items come out before it goes
                        foreach(ToolStrip handMerged in new List<ToolStrip>(m_HandMerges.Keys))
                        {
                            // The undo runs and a do-nothing action takes its place, so the strip
                            // stays registered and Attach merges it in again for the next page.
                            m_HandMerges[handMerged]();
                            m_HandMerges[handMerged] = () => { };
                        }
                    // Reverted in both cases, after any hand-merged items have been taken out.
                    bool reverted = ToolStripManager.RevertMerge(m_MainForm.MainMenuStrip, toolbar.MenuStrip);
                }
            }
            if(component is ILTStatusStripSupport)
            {
                ILTStatusStripSupport toolbar = component as ILTStatusStripSupport;
                if(toolbar.StatusStrip != null && toolbar.EmbedStatusStrip)
                {
                    bool reverted = ToolStripManager.RevertMerge(m_MainForm.StatusStrip, toolbar.StatusStrip);
                }
            }
        }

        /// <summary>
        /// Strips meant to be embedded are taken out of their parent controls so they appear only
        /// through merging; strips without a parent are left alone.
        /// </summary>
        public void Initialize(ILTComponent component)
        {
            if(component is ILTMenuStripSupport)
            {
                var ms = component as ILTMenuStripSupport;
                if(ms.MenuStrip != null && ms.EmbedMenuStrip && ms.MenuStrip.Parent != null)
                {
                    ms.MenuStrip.Parent.Controls.Remove(ms.MenuStrip);
                }
            }
            if(component is ILTStatusStripSupport)
            {
                var ms = component as ILTStatusStripSupport;
                if(ms.StatusStrip != null && ms.EmbedStatusStrip && ms.StatusStrip.Parent != null)
                {
                    ms.StatusStrip.Parent.Controls.Remove(ms.StatusStrip);
                }
            }
            if(component is ILTToolStripSupport)
            {
                var ts = component as ILTToolStripSupport;
                if(ts.ToolStrips != null && ts.EmbedToolStrips)
                {
                    foreach(var toolStrip in ts.ToolStrips)
                    {
                        if(toolStrip.Parent != null)
                        {
                            toolStrip.Parent.Controls.Remove(toolStrip);
                        }
                    }
                }
            }
        }

        public void Activate(ILTComponent component, bool Active)
        {
            // A null component is ignored; true attaches, false detaches.
            if(component == null)
                return;

            if(Active == true)
                Attach(component);
            else
                Detach(component);
        }

        public void Dispose()
        {
            // Only drops the form reference; strips merged so far stay in the main form.
            m_MainForm = null;
        }
    }

    /// <summary>
    /// Each member looks up the status strip by name and its items by the names toolStatusText,
    /// toolProgress and toolStatusError, so those must exist, or the calls fail on null.
    /// </summary>
    public static class StatusBarSupport
    {
        /// <summary>
        /// Tick count of the last DoEvents call; 0 means none yet.
        /// </summary>
        private static int nLastDoEvents = 0;

        public static ToolStrip GetStatusBar()
        {
            return ToolStripManager.FindToolStrip("statusStrip");
        }

        public static void SetText(string text)
        {
            // Only the empty string is replaced by the default text; null is passed on as it is.
            if(text == "")
                text = Properties.Resources.DefaultStatusText; 
            SetLabelText(text, "toolStatusText");
            var sb = GetStatusBar();
            sb.Refresh();

            int nTicks = Environment.TickCount;
            // Pumps messages at most about once a second: with the last run at 5000, a call at
            // 5600 skips and one at 6200 (1200 later) runs.
            if(nLastDoEvents == 0 || nTicks - nLastDoEvents > 1000)
            {
                Application.DoEvents();
                nLastDoEvents = nTicks;
            }
        }

        public static void SetLabelText(string text, string toolName)
        {
            ToolStrip sb = GetStatusBar();
            ToolStripItem pProgress = sb.Items[toolName];
            pProgress.Text = text;
        }

        public static bool ProgressBarEnabled
        {
            get
            {
                ToolStrip sb = GetStatusBar();
                ToolStripItem pProgress = sb.Items["toolProgress"];
                // Progress shown or hidden is the progress item's Visible flag.
                return pProgress.Visible;
            }
            set
            {
                ToolStrip sb = GetStatusBar();
                ToolStripItem pProgress = sb.Items["toolProgress"];
                pProgress.Visible = value;
            }
        }
        public static void SetProgress(int value)
        {
            ToolStrip sb = GetStatusBar();
            var pProgress = (ToolStripProgressBar) sb.Items["toolProgress"];
            // The progress bar rejects values outside its Minimum to Maximum range with
            // ArgumentOutOfRangeException.
            pProgress.Value = value;
        }
        public static void PerformProgressStep(int maxvalue, int step)
        {
            ToolStrip sb = GetStatusBar();
            var pProgress = (ToolStripProgressBar) sb.Items["toolProgress"];
            // Maximum and Step are reset on every call before stepping; the value stops at
            // Maximum, e.g. 95 with step 10 and maximum 100 becomes 100.
            pProgress.Maximum = maxvalue;
            pProgress.Step = step;
            pProgress.PerformStep();
        }
        public static void EnableStatusError(bool enable)
        {
            ToolStrip sb = GetStatusBar();
            ToolStripLabel pStatusError = (ToolStripLabel) sb.Items["toolStatusError"];
            // Enabled shows only the label's image; disabled shows nothing.
            pStatusError.DisplayStyle = enable ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.None;
        }
    }
}
