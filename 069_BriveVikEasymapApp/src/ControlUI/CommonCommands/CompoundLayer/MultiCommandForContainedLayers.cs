/*
 * Combines the same-named command of each child layer of a compound layer into one multi-command.
 * On every update, MatchCommands first syncs the contained commands with the children: it drops
 * commands no child offers any more and adds new ones. OnUpdate then refreshes each contained
 * command and merges their state into this command.
 */
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.CommandSupport;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands.CompoundLayer
{

    /// <summary>
    /// Command, das aus mehreren untergeordneten Commands besteht. Die Childlayer werden durchsucht und die
    /// Rarameter von Childlayer-Commands entsprechend uebernommen und ausgefuehrt.
    /// </summary>
    internal class MultiCommandForContainedLayers : MultiCommand
    {

        /// <summary>
        /// A null compound layer throws ArgumentNullException; commandName is the key used to look
        /// up each child's command.
        /// </summary>
        public MultiCommandForContainedLayers(CompoundLayerBase compoundLayerBase, string commandName)
        {
            CompoundLayerBase = compoundLayerBase ?? throw new System.ArgumentNullException(nameof(compoundLayerBase));
            Name = commandName;
        }

        public CompoundLayerBase CompoundLayerBase { get; }

        /// <summary>
        /// The sequence is lazy and walks all children again on every enumeration, so each Contains
        /// call in MatchCommands re-reads the children's command collections.
        /// </summary>
        private IEnumerable<ICommand> ContainedCommands
        {
            get
            {
                foreach (var child in CompoundLayerBase.Childs)
                {
                    var cmd = child.Commands[Name];
                    if (cmd != null!)
                    {
                        yield return cmd;
                    }
                }
            }
        }

        /// <summary>
        /// SupportsMultiselect uses All, so it is true when no child has the command (the empty
        /// case).
        /// </summary>
        private void MatchCommands()
        {
            var mycommands = this.Commands.ToArray();

            foreach (var cmd in mycommands)
            {
                if (!ContainedCommands.Contains(cmd))
                {
                    this.Remove(cmd);
                }
            }

            foreach (var cmd in ContainedCommands)
            {
                if (!this.Commands.Contains(cmd))
                {
                    this.Add(cmd);
                }
            }

            SupportsMultiselect = this.Commands.All(_cmd => _cmd.SupportsMultiselect);
        }

        /// <summary>
        /// Enabled and Visible are the AND of all children, and Text comes from the first command
        /// with non-null text. Example: child commands (enabled, "A") and (disabled, null) give
        /// Enabled false and Text "A". With no children, both flags stay true and Text is null.
        /// </summary>
        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            var enabled = true;
            var visible = true;
            string text = null;
            MatchCommands();
            foreach (var cmd in this.Commands)
            {
                if (cmd != null!)
                {
                    cmd.Update(updateArgs.ExecutionContext);
                    enabled &= cmd.Enabled;
                    visible &= cmd.Visible;
                    text = text ?? cmd.Text;
                }
            }
            Enabled = enabled;
            Visible = visible;
            Text = text;
        }
    }

}
