using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Windows.Forms;

using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;

namespace CYRINO.Easymap.Chat.Commands
{
	/// <summary>
	/// Debug tools of the chat (ChatDebugPlugin): with debug features on, each document's Window
	/// menu gets "Datenexport für das Chatfenster", which writes the document structure that the
	/// chat page reads (ScriptObject.GetDocJson) into a folder the user picks.
	/// </summary>
	public sealed class DebugCommands : IDisposable
	{
		const string ExportFileName = "document.json";

		EMPluginManager _Manager;
		readonly List<ToolStripMenuItem> _MenuItems = new List<ToolStripMenuItem>();

		public void Initialize( EMPluginManager manager )
		{
			_Manager = manager;
			if ( !BriveVik.Common.GlobalConfig.DebugFeatures ) return;

			manager.Application.Documents.Added += Documents_Added;
			foreach ( EMDocument doc in manager.Application.Documents )
			{
				AddDocument( doc );
			}
		}

		public void UnInitialize( EMPluginManager manager )
		{
			if ( manager != null )
			{
				manager.Application.Documents.Added -= Documents_Added;
			}
			RemoveMenuItems();
			_Manager = null;
		}

		public void Dispose()
		{
			RemoveMenuItems();
			_Manager = null;
		}

		void Documents_Added( object sender, EventArgs e )
		{
			AddDocument( ( EMDocument )sender );
		}

		void AddDocument( EMDocument doc )
		{
			var mnuWin = doc?.MainForm?.MainMenuStrip?.Items [ "mnuWindow" ] as ToolStripMenuItem;
			if ( mnuWin == null ) return;

			var item = new ToolStripMenuItem( Properties.Resources.CmdChatExport );
			item.Click += ( s, e ) => ExportDocumentStructure( doc );
			mnuWin.DropDownItems.Add( item );
			_MenuItems.Add( item );
		}

		void RemoveMenuItems()
		{
			foreach ( var item in _MenuItems )
			{
				item.GetCurrentParent()?.Items.Remove( item );
				item.Dispose();
			}
			_MenuItems.Clear();
		}

		/// <summary>
		/// Asks for the export folder (starting at the last one used) and writes the document
		/// structure there.
		/// </summary>
		static void ExportDocumentStructure( EMDocument doc )
		{
			using ( var dlg = new FolderBrowserDialog() )
			{
				dlg.Description = Properties.Resources.SelectExportFolder;
				string lastPath = Properties.Settings.Default.LastExportPath;
				if ( !string.IsNullOrEmpty( lastPath ) && Directory.Exists( lastPath ) )
				{
					dlg.SelectedPath = lastPath;
				}
				if ( dlg.ShowDialog( doc.MainForm ) != DialogResult.OK ) return;

				Properties.Settings.Default.LastExportPath = dlg.SelectedPath;
				Properties.Settings.Default.Save();
				File.WriteAllText( Path.Combine( dlg.SelectedPath, ExportFileName ), GetDocumentStructure( doc ) );
			}
		}

		/// <summary>
		/// The document's component tree as JSON: name, caption and type of each component, with
		/// the children of containers.
		/// </summary>
		public static string GetDocumentStructure( EMDocument doc )
		{
			if ( doc == null ) return "null";

			var root = new Dictionary<string, object>
			{
				[ "Name" ] = doc.Name,
				[ "Title" ] = doc.Title,
				[ "Components" ] = GetComponents( doc.NodeManager )
			};
			return JsonSerializer.Serialize( root, new JsonSerializerOptions { WriteIndented = true } );
		}

		static List<Dictionary<string, object>> GetComponents( LTContainer container )
		{
			var list = new List<Dictionary<string, object>>();
			if ( container?.Items == null ) return list;

			foreach ( ILTComponent comp in container.Items )
			{
				if ( comp == null || comp.Deleted ) continue;
				var entry = new Dictionary<string, object>
				{
					[ "Name" ] = comp.Name,
					[ "Caption" ] = comp.Caption,
					[ "Type" ] = comp.GetType().Name
				};
				if ( comp is LTContainer child )
				{
					entry [ "Children" ] = GetComponents( child );
				}
				list.Add( entry );
			}
			return list;
		}
	}
}
