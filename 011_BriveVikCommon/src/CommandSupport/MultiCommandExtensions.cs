/*
 * Flattens nested MultiCommands, depth first, into their leaf commands. A non-multi command yields
 * itself, and a null context yields nothing.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace BriveVik.Common.CommandSupport
{
	public static class MultiCommandExtensions
	{
		/// <summary>
		/// Walks Commands rather than ExecutableCommands, so disabled and hidden commands are
		/// included too.
		/// </summary>
		public static IEnumerable<ICommand> EnumerateContainedCommands(this ICommand c)
		{
			MultiCommand mc = c as MultiCommand;
			if(mc != null)
			{
				foreach (var containedCommand in mc.Commands)
				{
					foreach (var e in EnumerateContainedCommands(containedCommand))
					{
						yield return e;
					}
				}
			}
			else
			{
				yield return c;
			}
		}

		public static IEnumerable<ICommand> EnumerateContainedCommands(this MultiCommandExecutionContext executionContext)
		{
			if (executionContext != null)
			{
				foreach (var c in executionContext.Commands)
				{
					foreach (var e in EnumerateContainedCommands(c))
					{
						yield return e;
					}
				}
			}
		}


	}
}
