using System;

namespace BriveVik.Common.CommandSupport
{
	/// <summary>
	/// Event data naming the command and the event data it was started with.
	/// </summary>
	public class CommandEventArgs : EventArgs
	{
		public CommandEventArgs(ICommand command, EventArgs innerArgs)
		{
			Command = command;
			InnerArgs = innerArgs;
		}

		public ICommand Command { get; private set; }

		public EventArgs InnerArgs { get; private set; }
	}
}
