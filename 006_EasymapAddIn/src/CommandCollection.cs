using CommandType = BriveVik.Easymap.App.EMRegisteredCommandType;
using System;
using BriveVik.Easymap.App;
using System.Collections.Generic;
using Easymap.AddIn.Common;
using System.Collections;
using System.Drawing;
using BriveVik.Common;
using BriveVik.Common.Strings;
using EMApp = BriveVik.Easymap.App.EMApplication;

namespace Easymap.AddIn
{
	/// <summary>
	/// Represents a collection of actions.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.ComDefaultInterface(typeof(COM.ICommandCollection))]
	public sealed class CommandCollection : BaseObject, COM.ICommandCollection, IEnumerable<Command>, IEnumerable, IList, ICollection
	{

		/// <summary>
		/// Keeps no state. Every member reads or changes the application's single
		/// registered-command list, so all instances see the same commands.
		/// </summary>
		internal CommandCollection()
		{
		}

		/// <summary>
		/// Create new command control
		/// </summary>
		public Command CreateCommand(CommandType commandType, string caption)
		{
			// A new command goes to the extension place with ordinal 99 and is not yet registered.
			// Pass it to Add to put it in the list.
			var g = new BriveVik.Easymap.App.EMRegisteredCommand(commandType, caption);
			g.Category = EMRegisteredCommand.COMMANDPLACE_Extension;
			g.Ordinal = 99;

			return (Command)Creator.Current.CreateWrapper(g);
		}

		/// <summary>
		/// Create new command control
		/// </summary>
		public Command CreateCommand(CommandType commandType, string caption, CommandEventHandler clickHandler)
		{
			Command c = CreateCommand(commandType, caption);
			c.Click += clickHandler;
			return c;
		}

		/// <summary>
		/// Create new command
		/// </summary>
		public Command CreateCommand(CommandType commandType, string caption, Image image, CommandEventHandler clickHandler)
		{
			Command c = CreateCommand(commandType, caption, clickHandler);
			c.Image = image;
			return c;
		}

		/// <summary>
		/// Get and set command controls based on their index in the collection
		/// </summary>
		public Command this[int index]
		{
			get
			{
				return (Command)Creator.Current.CreateWrapper((EMApp.Current.Plugins.RegisteredCommands)[index]);
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Add a command control to the collection
		/// </summary>
		public void Add(Command item)
		{
			if (item == null)
				throw new ArgumentNullException("Item");

			// The same underlying command may be registered only once; adding it a second time
			// throws.
			if (EMApp.Current.Plugins.RegisteredCommands.Contains((EMRegisteredCommand)item.Object))
				throw new InvalidOperationException("Item is already in list");

			EMApp.Current.Plugins.RegisteredCommands.Add((EMRegisteredCommand)item.Object);
		}

		/// <summary>
		/// Execute command on specified map
		/// </summary>
		public void ExecuteCommand(Document doc, Command item)
		{
			if (item == null || doc == null)
				throw new ArgumentNullException();
			// The command runs against the document's own form and document.
			item.RegisteredCommand.FireCommand(doc.EMDocument.Form, doc.EMDocument);
		}

		/// <summary>
		/// Add a command line handler, the add-in command will be executed when '/[name]' found
		/// as command line parameter in LT.EasyMap.App.exe
		/// </summary>
		[Obsolete("Typo in function name, please use AddCommandLineHandler.")]
		public void AddCommmandLineHandler(string name, CommandLineHandler handler)
		{
			// Kept so existing callers still compile. Its body must stay identical to
			// AddCommandLineHandler.
			EMApp.Current.CommandLineHandlers.Add(name, new BriveVik.Easymap.App.EMCommandLineHandler(new AddInCommandLineHandler(handler).em_Handler));
		}

		/// <summary>
		/// Add a command line handler, the add-in command will be executed when '/[name]' found
		/// as command line parameter in LT.EasyMap.App.exe
		/// </summary>
		public void AddCommandLineHandler(string name, CommandLineHandler handler)
		{
			EMApp.Current.CommandLineHandlers.Add(name, new BriveVik.Easymap.App.EMCommandLineHandler(new AddInCommandLineHandler(handler).em_Handler));
		}

		/// <summary>
		/// Removes a registered cammand line handler
		/// </summary>
		public void RemoveCommandLineHandler(string name)
		{
			EMApp.Current.CommandLineHandlers.Remove(name);
		}

		/// <summary>
		/// Execute command line handler shortcut
		/// </summary>
		public void ExecuteCommandLineHandler(string name, params string[] commandParams)
		{
			if (!EMApp.Current.CommandLineHandlers.Contains(name))
				throw new ArgumentOutOfRangeException("Handler not found");

			CommandLineHandlerItem chandler = EMApp.Current.CommandLineHandlers[name];
			chandler.Invoke(EMApp.Current, new EMCommandLineHandlerArgs(name, commandParams));
		}

		/// <summary>
		/// Execute command line handler shortcut
		/// </summary>
		public void ExecuteCommandLineHandler(string name, string packedCommandParameters)
		{
			// Splits the packed text on ';', with '"' as the quote character, then runs the named
			// handler with the parts.
			string[] parameters = ParameterParser.Parse(packedCommandParameters, new char[] { ';' }, new char[] { '\"' });
			ExecuteCommandLineHandler(name, parameters);
		}

		/// <summary>
		/// Handles CommandLineHandlers
		/// </summary>
		public delegate void CommandLineHandler(object sender, CommandLineHandlerArgs e);

		public class CommandLineHandlerArgs : EventArgs
		{
			private BriveVik.Easymap.App.EMCommandLineHandlerArgs m_InnerArgs;

			internal CommandLineHandlerArgs(EMCommandLineHandlerArgs innerArgs)
			{
				this.m_InnerArgs = innerArgs;
				// Defaults to true, so a handler's exception is logged and swallowed unless the
				// handler sets this to false.
				IgnoreExceptions = true;
			}

			public string Name { get { return m_InnerArgs.CommandName; } }

			public string[] Params { get { return m_InnerArgs.CommandParams; } }

			public bool IgnoreExceptions { get; set; }
		}

		/// <summary>
		/// Adapts an add-in delegate to the application's EMCommandLineHandler signature. Deriving
		/// from MarshalByRefObject lets calls cross AppDomain boundaries by reference.
		/// </summary>
		class AddInCommandLineHandler : MarshalByRefObject
		{
			internal AddInCommandLineHandler(CommandLineHandler handler)
			{
				Handler = handler;
			}

			internal void em_Handler(object sender, BriveVik.Easymap.App.EMCommandLineHandlerArgs e)
			{
				CommandLineHandlerArgs Args = new CommandLineHandlerArgs(e);
				try
				{
					// With a null handler nothing runs and no error is raised.
					if (Handler != null)
					{
						Handler.Invoke(sender, Args);
					}
				}
				catch (Exception ex)
				{
					// The error is always traced first. IgnoreExceptions is read only after the
					// handler ran, so the handler can set it to false just before throwing.
					BriveVik.Common.Logging.TraceHelper.TraceAndReportError(ex);
					if (Args.IgnoreExceptions == false)
						throw new Exception(ex.Message, ex);
				}
			}

			internal CommandLineHandler Handler { get; set; }
		}

		#region IEnumerable<> and IList Members

		/// <summary>
		/// Adds a command control to the list
		/// </summary>
		int System.Collections.IList.Add(Object value)
		{
			Add((Command)value);

			// Assumes Add appends at the end; after adding a fourth command this returns 3.
			return Count - 1;
		}

		/// <summary>
		/// Clears the list. No documents or command controls are deleted
		/// </summary>
		void System.Collections.IList.Clear()
		{
			Clear();
		}

		/// <summary>
		/// Returns true if the list cotains the specified command control
		/// </summary>
		bool System.Collections.IList.Contains(Object value)
		{
			return Contains((Command)value);
		}

		/// <summary>
		/// Returns the index of the specified command control
		/// </summary>
		int System.Collections.IList.IndexOf(Object value)
		{
			return IndexOf((Command)value);
		}

		/// <summary>
		/// Not supported
		/// </summary>
		void System.Collections.IList.Insert(int index, Object value)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Not supported
		/// </summary>
		bool System.Collections.IList.IsFixedSize
		{
			// Reports a growable, writable list, yet Insert, RemoveAt and the indexer setter all
			// throw NotSupportedException.
			get { return false; }
		}

		/// <summary>
		/// Not supported
		/// </summary>
		bool System.Collections.IList.IsReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// Removes the specified command control from the collection
		/// </summary>
		void System.Collections.IList.Remove(Object value)
		{
			Remove((Command)value);
		}

		/// <summary>
		/// Not supported
		/// </summary>
		void System.Collections.IList.RemoveAt(int index)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Get and set command controls based on their index in the collection
		/// </summary>
		object System.Collections.IList.this[int index]
		{
			get
			{
				return this[index];
			}
			set
			{
				// Forwards to the typed indexer, whose setter always throws NotSupportedException.
				this[index] = (Command)value;
			}
		}

		/// <summary>
		/// Copies to specified collection
		/// </summary>
		void System.Collections.ICollection.CopyTo(Array array, int index)
		{
			// Writes item i to slot index + i; with index 2 and three commands, slots 2 to 4 are
			// filled. SetValue throws if the array is too short.
			for (int i = 0; i < Count; i++)
			{
				array.SetValue(this[i], i + index);
			}
		}

		/// <summary>
		/// Count of objects in collection
		/// </summary>
		int System.Collections.ICollection.Count
		{
			get { return Count; }
		}

		/// <summary>
		/// IsSynchronized
		/// </summary>
		bool System.Collections.ICollection.IsSynchronized
		{
			get { return false; }
		}

		/// <summary>
		/// Sync root
		/// </summary>
		object System.Collections.ICollection.SyncRoot
		{
			get { return s_SyncRoot; }
		}

		private static readonly object s_SyncRoot = new object();

		/// <summary>
		/// Gets the enumerator
		/// </summary>
		public IEnumerator<Command> GetEnumerator()
		{
			// Reads Count and wraps each item afresh on every step, so changes to the list during
			// enumeration change what is yielded.
			for (int i = 0; i < Count; i++)
			{
				yield return this[i];
			}
		}

		/// <summary>
		/// Gets the enumerator
		/// </summary>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion

		/// <summary>
		/// Removes the specified command control from the collection
		/// </summary>
		public void Remove(Command item)
		{
			// item must be non-null and wrap an EMRegisteredCommand, or the cast throws. The same
			// applies to IndexOf and Contains.
			EMApp.Current.Plugins.RegisteredCommands.Remove((EMRegisteredCommand)item.Object);
		}

		/// <summary>
		/// Returns the index of the specified command control
		/// </summary>
		public int IndexOf(Command item)
		{
			return EMApp.Current.Plugins.RegisteredCommands.IndexOf((EMRegisteredCommand)item.Object);
		}

		/// <summary>
		/// Returns true if the list cotains the specified command control
		/// </summary>
		public bool Contains(Command item)
		{
			return EMApp.Current.Plugins.RegisteredCommands.Contains((EMRegisteredCommand)item.Object);
		}

		/// <summary>
		/// Count of items in collection
		/// </summary>
		public int Count { get { return EMApp.Current.Plugins.RegisteredCommands.Count; } }

		/// <summary>
		/// Clears the list. No documents or command controls are deleted
		/// </summary>
		public void Clear()
		{
			// Empties the application-wide list, removing commands registered by every add-in, not
			// just the caller's.
			EMApp.Current.Plugins.RegisteredCommands.Clear();
		}
	}
}
