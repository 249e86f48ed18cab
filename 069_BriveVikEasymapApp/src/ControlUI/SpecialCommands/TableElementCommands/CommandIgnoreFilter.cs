/*
 * A checkable command that toggles whether an EMTableElement uses its filtered view. A checked
 * state means the filter is ignored, which corresponds to UseFilteredView being false. For other
 * table element types the command is hidden and disabled. Execution flips the check state, writes
 * the matching value to UseFilteredView and records a PropertyChangeUndo holding the old and new
 * values.
 */
#region usings

using System;
using BriveVik.Common.Attributes;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;
using BriveVik.Easymap.App.ControlUI.AnalyseLayer;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Undo;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Table;

#endregion

namespace BriveVik.Easymap.App.ControlUI.SpecialCommands.TableElementCommands
{
#pragma warning disable 1591
    [CommandOrdinal(30)]
    internal class CommandIgnoreFilter : Command
    {
        /// <summary>
        /// Both arguments are required; a null throws ArgumentNullException without a parameter
        /// name.
        /// </summary>
        public CommandIgnoreFilter(EMDocument doc, TableElement tableElement)
            : base(CommandName, ControlUI_WindowlessComponents_Resources.IgnoreFilter)
        {
            if (doc == null)
            {
                throw new ArgumentNullException();
            }

            if (tableElement == null)
            {
                throw new ArgumentNullException();
            }

            Name = CommandName;

            TableElement = tableElement;
            Document = doc;
        }

        public EMDocument Document { get; set; }

        /// <summary>
        /// TableElement auf die sich dieser Command bezieht
        /// </summary>
        public TableElement TableElement { get; internal set; }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);

            EMTableElement emte = TableElement as EMTableElement;
            if (emte != null)
            {
                Visible = true;
                Enabled = true;
                // Inverse mapping: UseFilteredView false shows the item checked, UseFilteredView
                // true shows it unchecked.
                CheckState = (!emte.UseFilteredView) ? CheckState.Checked : CheckState.Unchecked;
            }
            else
            {
                Visible = false;
                Enabled = false;
            }
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            if (this.CheckState == CheckState.Checked)
            {
                this.CheckState = CheckState.Unchecked;
            }
            else
            {
                this.CheckState = CheckState.Checked;
            }

            // Example: Checked (filter ignored) becomes Unchecked, so newState is true and the
            // filtered view is used again.
            var newState = !(this.CheckState == CheckState.Checked);

            // A direct cast, which throws for any element that is not an EMTableElement; OnUpdate
            // disables the command for such elements.
            EMTableElement newTabe = (EMTableElement)TableElement;
            newTabe.UseFilteredView = newState;

            // The undo entry is added after the property has been set; it assumes the old value
            // was the inverse of the new one and is not wrapped in a container.
            Document.UndoManager.AddUndo(ControlUI_AnalyseLayer_Resources.IgnoreFilter,
                                         new PropertyChangeUndo(newTabe,
                                                                "UseFilteredView",
                                                                !newState,
                                                                newState));
        }
        /// <summary>
        /// For this non-generic type, ToString gives the same full type name that the other
        /// commands obtain from FullName.
        /// </summary>
        public static string CommandName = typeof(CommandIgnoreFilter).ToString();
    }
#pragma warning restore 1591
}
