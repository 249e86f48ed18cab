using System;

namespace BriveVik.Common.CommandSupport
{
	/// <summary>
	/// Event data of GeneralCommand: the context the command runs or is updated in.
	/// </summary>
	public class GeneralCommandEventArgs : EventArgs
	{
		public GeneralCommandEventArgs(IExecutionContext executionContext)
		{
			ExecutionContext = executionContext;
		}

		public IExecutionContext ExecutionContext { get; private set; }
	}
}
