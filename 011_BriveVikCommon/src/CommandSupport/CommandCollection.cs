using System.Collections.Generic;
using System;

namespace BriveVik.Common.CommandSupport
{
	/// <summary>
	/// The commands of a control, menu or plugin, in display order.
	/// </summary>
	public class CommandCollection : List<Command>, IDisposable
	{
		public CommandCollection()
		{
		}

		public CommandCollection(IEnumerable<Command> commands)
		{
			if (commands != null)
			{
				AddRange(commands);
			}
		}

		/// <summary>
		/// The command with the given name, or null.
		/// </summary>
		public Command this[string name]
		{
			get
			{
				foreach (Command c in this)
				{
					if (c != null && c.Name == name)
					{
						return c;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Whether a command with the given name is in the collection.
		/// </summary>
		public bool Contains(string name)
		{
			return this[name] != null;
		}

		/// <summary>
		/// Removes the command with the given name; false if there is none.
		/// </summary>
		public bool Remove(string name)
		{
			Command c = this[name];
			return c != null && Remove(c);
		}

		/// <summary>
		/// Raised before the commands are shown, so their owner can update them.
		/// </summary>
		public event System.EventHandler UpdateCommands;

		public void DoUpdateCommands()
		{
			UpdateCommands?.Invoke(this, System.EventArgs.Empty);
		}

		/// <summary>
		/// Disposes the commands and empties the collection.
		/// </summary>
		public void Dispose()
		{
			foreach (Command c in ToArray())
			{
				c?.Dispose();
			}
			Clear();
			UpdateCommands = null;
		}
	}
}
