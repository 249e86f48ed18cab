/*
 * Base class for editing a calculated column. The constructor builds two commands, properties and
 * delete, whose captions include the column's caption, and exposes them through Commands.
 * Subclasses supply Edit and Delete. The command handlers wrap those calls in begin and end update
 * notifications, sent to an IFireUpdateSupport found in the invoking ToolStripItem's Tag. The end
 * notification sits in finally, so it is paired even when the call throws. Exceptions from Edit
 * are shown to the user, while exceptions from Delete propagate. Dispose clears the column and
 * disposes both commands.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.ComponentModel;
using System;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using System.Collections.Generic;

namespace BriveVik.Data.Common.Columns.Editor
{
    public abstract class CalculatedColumnEditorBase: IDisposable, ICommandSupport
    {
        protected Column m_Column;
        protected BriveVik.Common.CommandSupport.Command m_CmdProperties;
        protected BriveVik.Common.CommandSupport.Command m_CmdDelete;

        public abstract bool Edit(System.Windows.Forms.IWin32Window wnd);
        public abstract bool Delete();

        #region ICommandSupport-Implementierung

        protected CommandCollection m_Commands = new CommandCollection();

		protected CalculatedColumnEditorBase(Column column)
		{
            m_Column = column;

			m_CmdProperties = new GeneralCommand("CalculatedColumn.Properties", String.Format(CalculatedColumns_Resources.cmdEdit, column.Caption), cmdProperties_Click);
			// Column returns m_Column, so this line relies on the assignment above having run
			// first.
			m_CmdDelete = new GeneralCommand("CalculatedColumn.Delete", String.Format(CalculatedColumns_Resources.cmdDelete, this.Column.Caption), cmdDelete_Click);

			m_Commands.AddRange(new Command[] { m_CmdProperties, m_CmdDelete });
		}

		public Column Column
		{
			get { return m_Column; }
		}

		private void cmdDelete_Click(object sender, GeneralCommandEventArgs e)
		{
            var menu = sender as ToolStripItem;
            if (menu != null)
            {
                // Notifications are only sent when the sender is a ToolStripItem whose Tag
                // implements IFireUpdateSupport. Any other sender runs Delete with no
                // notifications.
                if (menu.Tag is IFireUpdateSupport tag)
                {
                    tag.FireBeginUpdate(new BeginUpdateEventArgs(String.Format(CalculatedColumns_Resources.Spalte0Loeschen, m_Column.Caption)));
                }
            }

            try
			{
				Delete();
			}
			finally
			{
                if (menu != null)
                {
                    if (menu.Tag is IFireUpdateSupport tag)
                    {
                        tag.FireEndUpdate(EventArgs.Empty);
                    }
                }
            }
		}

		private void cmdProperties_Click(object sender, GeneralCommandEventArgs e)
		{
            var menu = sender as ToolStripItem;
            if (menu != null)
            {
                if (menu.Tag is IFireUpdateSupport tag)
                {
                    tag.FireBeginUpdate(new BeginUpdateEventArgs(String.Format(CalculatedColumns_Resources.Spalte0Bearbeiten, m_Column.Caption)));
                }
            }

            try
            {
				// If the event args or their execution context are null, Edit receives a null
				// parent window.
				Edit(e?.ExecutionContext?.GetParentWindow());
			}
			catch (Exception exc)
			{
				// The error is shown against the calling window, while the edit dialog is parented
				// to the parent window.
				TraceHelper.DisplayError(e?.ExecutionContext?.GetCallingWindow(), exc);
			}
			finally
			{
                if (menu != null)
                {
                    if (menu.Tag is IFireUpdateSupport tag)
                    {
                        tag.FireEndUpdate(EventArgs.Empty);
                    }
				}
			}
		}
		#endregion

		#region ICommandSupport Member

		public CommandCollection Commands
		{
			get { return m_Commands; }
		}

		#endregion

		#region IDisposable Member

		public virtual void Dispose()
		{
			m_Column = null;
			m_CmdDelete.Dispose();
			m_CmdProperties.Dispose();
		}

		#endregion
	}
}
