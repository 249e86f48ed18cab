using System;

namespace BriveVik.Common.CommandSupport
{
	/// <summary>
	/// Passed to Command.OnExecute/OnExecuteAsync: the context the command runs in (services and
	/// the calling window).
	/// </summary>
	public class CommandExecuteArgs : EventArgs
	{
		public CommandExecuteArgs(IExecutionContext executionContext)
		{
			ExecutionContext = executionContext;
		}

		public IExecutionContext ExecutionContext { get; private set; }

		/// <summary>
		/// False when the command runs without user interaction (no dialogs).
		/// </summary>
		public bool AllowUI { get; set; } = true;
	}
}
