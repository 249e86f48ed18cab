/*
 * A command that rebuilds a table element and is enabled only when an element was given.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.WindowlessComponents.Special.Predefined.Table.Commands
{
	internal class CommandResetColumnWidths : Command
	{
		private TableElement m_te;
		public CommandResetColumnWidths(TableElement te)
			: base(Table_Commands_Resources.CommandResetColumnWidths_Text)
		{
			m_te = te;
		}
		public TableElement TableElement { get { return m_te; } }
		protected override void OnUpdate(CommandUpdateArgs updateArgs)
		{
			Enabled = (m_te != null);
			Visible = true;
		}
		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			TableElement.InvalidateCachedPropertyDescriptors();
			// The location is read before RebuildAll and written back afterwards, so the element
			// keeps its position.
			var loc = TableElement.Location;
			TableElement.RebuildAll();
			TableElement.Location = loc;
		}
	}
}
