/*
 * Groups several commands into one command that runs them in order and shows their combined state.
 * Add and Insert fill this command's empty Name, Text and ToolTipText from the command being
 * added, and fold its Enabled, Visible and CheckState into this command's. Remove, RemoveAt, Clear
 * and the indexer setter do not undo that merged state. On execution, each enabled and visible
 * contained command runs with one shared MultiCommandExecutionContext, whose index tells it
 * whether it is the first or the last to run. The display text and the menu path come from the
 * texts of the contained commands.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BriveVik.Common.Logging;
using BriveVik.Common.Utilities;
using System.Xml.Serialization;
using BriveVik.Common.UIElements;

#endregion

namespace BriveVik.Common.CommandSupport
{
    public class MultiCommand : Command, IList<ICommand>
    {
        /// <summary>
        /// Counts the added commands that were enabled, so Enabled is true if at least one was.
        /// Setting false does not decrease the count.
        /// </summary>
        private int m_Enabled;
        private readonly List<ICommand> m_commands = new List<ICommand>();
        /// <summary>
        /// Counts visible commands, the same way m_Enabled counts enabled ones.
        /// </summary>
        private int m_Visible;
        /// <summary>
        /// Stays false until the first CheckState has been merged. That first state is taken as it
        /// is.
        /// </summary>
        private bool m_bCheckStateValid;

        public MultiCommand()
        {
            ShouldSerializeProperties = false;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public IEnumerable<ICommand> Commands { get { return m_commands; } }

	    private static bool DoExecCommand(ICommand cmd)
		{
		    // A contained command runs only if it is non-null, enabled and visible.
		    return cmd != null && cmd.Enabled && cmd.Visible;
		}

	    public IEnumerable<ICommand> ExecutableCommands
	    {
		    get
		    {
				// Evaluated again on each enumeration, so it reflects the commands' current state.
				return m_commands.Where(DoExecCommand);
		    }
	    }

	    protected sealed override void OnExecute(CommandExecuteArgs executeArgs)
        {
            base.OnExecute(executeArgs);
        }

	    protected sealed override async Task OnExecuteAsync(CommandExecuteArgs executeArgs)
	    {
			// An incoming MultiCommandExecutionContext is reused, for example when this command is
			// nested in another, so its index continues from its current value. Otherwise a new
			// context wraps the caller's.
			MultiCommandExecutionContext mcea = executeArgs.ExecutionContext as MultiCommandExecutionContext ?? new MultiCommandExecutionContext(this, executeArgs.ExecutionContext);

		    int i = mcea.m_consumerIndex;
		    foreach (ICommand c in ExecutableCommands)
		    {
				try { 
					// Example with a fresh context and three runnable commands: they see indexes
					// 0, 1 and 2, and IsLastConsumer is true at 2.
					mcea.m_consumerIndex = i++;
				    await c.ExecuteAsync(mcea);
				}
				catch (OperationCanceledException)
				{
					// A cancellation from any command ends the run quietly and skips the rest. Any
					// other exception propagates.
					return;
				}
		    }
	    }

	    protected void CopyPropertiesFromCmd(ICommand cmd)
        {
            // Only empty values are filled, so the first added command supplies them. For example,
            // a Name of "Delete" becomes "Delete.Multi".
            if (String.IsNullOrEmpty(Name))
            {
                Name = cmd.Name + ".Multi";
            }
            if (String.IsNullOrEmpty(Text))
            {
                Text = cmd.Text;
            }
            if (String.IsNullOrEmpty(ToolTipText))
            {
                ToolTipText = cmd.ToolTipText;
            }
        }

        private string GetDifferentTextReplacement()
        {
            return "...";
        }


        /// <summary>
        /// With two or more commands, only the first two prepared texts are compared. If they are
        /// equal, that text is used. If the first text has no macros resolved, its raw Text is
        /// used. Otherwise "[Caption]" in the first raw Text is replaced by the MehrereObjekte
        /// resource.
        /// </summary>
        protected override string PrepareDisplayableText()
        {
            if (m_commands.Count == 0)
            {
                return base.PrepareDisplayableText();
            }

            if (m_commands.Count == 1)
            {
                Command caption = m_commands[0] as Command;
                string text=caption?.GetPrepareDisplayableText() ?? m_commands[0].Text;
                return text;
            }

            string s0 = (m_commands[0] as Command)?.GetPrepareDisplayableText();
            string s1 = (m_commands[1] as Command)?.GetPrepareDisplayableText();
            if (s0 != null && s0 == s1)
            {
                return s0;
            }
            //macro has not evaluated
            if (s0 == m_commands[0].Text)
            {
                return m_commands[0].Text;
            }

            string captionWithOpt = m_commands[0].Text;
            if (captionWithOpt == null)
            {
                return String.Empty;
            }
            captionWithOpt = captionWithOpt.Replace("[Caption]", Properties.Resources.MehrereObjekte);
            // Any "[" left over means a macro other than "[Caption]" was not resolved.
            TraceHelper.Assert(!captionWithOpt.Contains("["), "Nicht alle Makros konnten in einem Multi-Command-Text aufgelöst werden.", false);
            return captionWithOpt;
        }

        public string PrependMenuPath { get; set; }


        /// <summary>
        /// Example: PrependMenuPath "Edit" and the caption "Tools\Delete" give "Edit", "Tools" and
        /// "Delete". A null caption gives a single empty segment.
        /// </summary>
        public override string[] GetToolItemMenuPath()
        {
            string individualCaption = PrepareDisplayableText();
            if (individualCaption == null)
            {
                return new[] { String.Empty };
            }
            if (!String.IsNullOrEmpty(PrependMenuPath))
            {
                individualCaption = PrependMenuPath + "\\" + individualCaption;
            }
            string[] strCommands = individualCaption.Split('\\');
            return strCommands;
        }

        //--------------------------------------------------------------------
        // ICommand-Implementierungen:  
        public override bool Enabled
        {
            get { return m_Enabled > 0; }
            set
            {
                // Only true adds to the count, so enabled state is ORed across the added commands.
                if (value) m_Enabled++;
                FireUpdateUIRequired();
            }
        }

        public override bool Visible
        {
            get
            {
                return m_Visible > 0;
            }
            set
            {
                if (value) m_Visible++;
                FireUpdateUIRequired();
            }
        }

        /// <summary>
        /// Example: Checked then Checked gives Checked. Checked then Unchecked gives Indeterminate,
        /// and that result stays for every later command.
        /// </summary>
        private CheckState CombineState(CheckState cs)
        {
            if (!m_bCheckStateValid)
            {
                m_bCheckStateValid = true;
                return cs;
            }

            if (cs == CheckState.Indeterminate || CheckState == CheckState.Indeterminate)
                return CheckState.Indeterminate;

            if (cs != CheckState)
                return CheckState.Indeterminate;
            return cs;
        }

        private void CheckVisibleAndEnabled(ICommand additionalCmd)
        {
            Enabled = additionalCmd.Enabled;
            Visible = additionalCmd.Visible;

            var aClick = additionalCmd as Command;
            if (aClick != null)
            {
                CheckState = CombineState(aClick.CheckState);
            }
        }
        //--------------------------------------------------------------------
        // Implementierung von IList-Methoden:  

        public int IndexOf(ICommand item)
        {
            return m_commands.IndexOf(item);
        }

        /// <summary>
        /// Merges the inserted command's properties and state the same way Add does.
        /// </summary>
        public void Insert(int index, ICommand item)
        {
            CopyPropertiesFromCmd(item);
            CheckVisibleAndEnabled(item);
            m_commands.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            m_commands.RemoveAt(index);
        }

        public ICommand this[int index]
        {
            get
            {
                return m_commands[index];
            }
            set
            {
                // Replaces the command without merging its properties or state.
                m_commands[index] = value;
            }
        }

        public void Add(ICommand item)
        {
            m_commands.Add(item);
            CopyPropertiesFromCmd(item);
            CheckVisibleAndEnabled(item);
        }

        public void Clear()
        {
            m_commands.Clear();
        }

        public bool Contains(ICommand item)
        {
            return m_commands.Contains(item);
        }

        public void CopyTo(ICommand[] array, int arrayIndex)
        {
            m_commands.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return m_commands.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(ICommand item)
        {
            return m_commands.Remove(item);
        }

        public IEnumerator<ICommand> GetEnumerator()
        {
            return m_commands.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((System.Collections.IEnumerable)m_commands).GetEnumerator();
        }
    }
}
