/*
 * Service provider that also returns the window that invoked a command.
 */
using System;
using BriveVik.Common.UIElements;

namespace BriveVik.Common.CommandSupport
{
	public interface IExecutionContext : IServiceProvider
	{
		IWindow GetCallingWindow();
	}

}
