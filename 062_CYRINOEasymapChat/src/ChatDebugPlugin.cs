using System;
using CYRINO.Easymap.Chat.Commands;
using BriveVik.Easymap.App;

namespace CYRINO.Easymap.Chat
{
	/// <summary>
	/// Dieses Plugin-Objekt ist "statisch", dh. während der gesamten Anwendungslaufzeit aktiv.
	/// 
	///  Es lädt im UI einen neuen Menüpunkt.
	/// </summary>
	public sealed class ChatDebugPlugin : IEMPlugin, IDisposable
	{
		/// <summary>
		/// Set in Initialize and cleared again in UnInitialize and Dispose; DebugCommands receives
		/// the manager directly.
		/// </summary>
		EMPluginManager _Manager;
		DebugCommands _debugCommands;

		public ChatDebugPlugin()
		{
			// Created once in the constructor, so Initialize and UnInitialize can run more than
			// once against the same instance.
			_debugCommands = new DebugCommands();
		}

		public void Initialize(EMPluginManager manager)
		{
			_Manager = manager;
			_debugCommands.Initialize(manager);
		}

		public void UnInitialize(EMPluginManager manager)
		{
			_debugCommands?.UnInitialize(manager);
			_Manager = null;
		}

		public void Dispose()
		{
			_debugCommands?.Dispose();
			_Manager = null;
		}
	}
}
