using System;

namespace BriveVik.Common.CommandSupport
{
	/// <summary>
	/// Passed to Command.OnUpdate: the context the command state is computed for.
	/// </summary>
	public class CommandUpdateArgs : EventArgs
	{
		public CommandUpdateArgs(IExecutionContext executionContext)
		{
			ExecutionContext = executionContext;
		}

		public IExecutionContext ExecutionContext { get; private set; }
	}
}
