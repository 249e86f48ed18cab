/*
 * Adds a command that opens or brings forward a chat docking window in a map document.
 * AddToDocument builds the command and places it in the Window menu after the properties entry and
 * on the main toolbar after the quick search box. It also removes and disposes those items when
 * the document closes. OnUpdate checks the command while a chat window's docking UI is visible,
 * and enables it only when the services switch, the chat switch and a pro license all hold.
 * OnExecute activates an existing chat window or creates a new view.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.CommandSupport;
using static BriveVik.Common.CommandSupport.Controls.Helper;

using BriveVik.Easymap;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.Controls;
using MapViewHelper = BriveVik.Easymap.Controls.MapViewHelper;

using CYRINO.Easymap.Chat.ControlUI;
using CYRINO.Easymap.Chat.Controls;
using BriveVik.Common.Logging;

namespace CYRINO.Easymap.Chat.Commands
{
    [CommandOrdinal( 1935 )]
    [System.ComponentModel.Category( "Window\\Steuerungsfenster" )]
    public class CmdChatWindow : XamlCommand
	{
		public CmdChatWindow( EMDocument doc )
			: base( Properties.Resources.CmdChatWindow )
		{
			Document = doc;
		}

		public EMDocument Document { get; private set; }

		public static bool CanUseChat()
		{
			if ( !GlobalSettings.ServicesEnabledSwitch.Value ) return false;
			if ( !(GlobalSettings.ChatEnabledSwitch.Value) ) return false;

			// A missing license info counts as not pro, so chat stays disabled.
			bool isMT = EMApplication.Current.GetLicenseInfo( null )?.IsPro ?? false;
            if ( !isMT ) return false;

			return true;
		}

		public static CmdChatWindow AddToDocument( EMDocument doc )
		{
			var mnuWin = ( ToolStripMenuItem )doc.MainForm.MainMenuStrip.Items [ "mnuWindow" ];
			if ( mnuWin == null ) { TraceHelper.Assert( "CmdChatWindow Window Menu not found!" ); return null; }

			var propertiesMenuItem =
				( ToolStripMenuItem )mnuWin.DropDownItems [ "BriveVik.Easymap.App.MainFormCommands.Window.Steuerungsfenster.ShowEigenschaftenfensterCommand" ];
			// A missing properties item is only asserted, so menupos falls back to Count and the
			// item is appended at the end of the Window menu.
			if ( propertiesMenuItem == null ) { TraceHelper.Assert( "CmdChatWindow MenuItem Properties not found!" ); }

			int menupos = ( propertiesMenuItem == null ) ? mnuWin.DropDownItems.Count : mnuWin.DropDownItems.IndexOf( propertiesMenuItem ) + 1;
			// IndexOfKey returns -1 when the search box is absent, so toolpos becomes 0 and the
			// button goes first.
			int toolpos = doc.MainForm.MainToolStrip.Items.IndexOfKey( "toolStripTextBoxQuickSearch" ) + 1;

			var cmd = new CmdChatWindow( doc );
			var menuitem = MapViewHelper.MapViewContextMenu.InsertCommandItem( doc.MainForm.MainMenuStrip, mnuWin.DropDownItems, cmd, null, menupos, ItemTypes.MenuItem );
			var toolitem = MapViewHelper.MapViewContextMenu.InsertCommandItem( doc.MainForm.MainToolStrip, doc.MainForm.MainToolStrip.Items, cmd, null, toolpos, ItemTypes.Toolbar );
			toolitem.Alignment = ToolStripItemAlignment.Right;
			toolitem.Tag = "NotCommandBound";
			toolitem.MergeIndex = 130;
			menuitem.Update();
			toolitem.Update();

			cmd.Update( null );
			// The window outlives its document (Datei > Neu, Schließen); the items go with the document.
			ToolStrip toolStrip = doc.MainForm.MainToolStrip;
			doc.Closed += ( s, e ) =>
			{
				mnuWin.DropDownItems.Remove( menuitem );
				toolStrip.Items.Remove( toolitem );
				menuitem.Dispose();
				toolitem.Dispose();
				cmd.Dispose();
			};
			return cmd;
		}

		protected override string GetXamlImageContent()
		{
			string strImg = Properties.Resources.AiChat64;
			return strImg;
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
			// Clearing Document makes IsOpened return false and OnExecute return early after
			// disposal.
			Document = null;
		}

		private bool IsOpened()
		{
			if ( Document == null ) return false;
			// Only the first chat component found is considered.
			ILTComponent comp = Document.NodeManager.Items.FindByTypeLocal( typeof( CYRINO.Easymap.Chat.Controls.ChatWindow ) ).FirstOrDefault();
			if ( comp != null )
			{
				DockingControlUI ui = Document.ControlUIManager.FindByBoundControl( comp.Name ) as DockingControlUI;
				// A component without a docking UI, or one that is hidden, counts as closed.
				return ui?.IsVisible ?? false;
			}
			return false;
		}

		protected override void OnUpdate( CommandUpdateArgs updateArgs )
		{
			base.OnUpdate( updateArgs );
			Checked = IsOpened();
            Enabled = CanUseChat();
        }

		protected override void OnExecute( CommandExecuteArgs commandExecuteArgs )
		{
			if ( Document == null ) return;

			// If activation reports false, a new window and its control UI are created and shown
			// as a view.
			if ( !Document.Form.ActivateComponentByType( typeof( CYRINO.Easymap.Chat.Controls.ChatWindow ) ) )
			{
				ChatControlUI cui = new();
				ChatWindow cwin = new();

				// When the resource caption is null, the window's own caption is used.
				string cui_caption = Properties.Resources.CmdChatWindow ?? cwin.Caption;
				DocumentHelper.CreateView( Document, cwin, cui, cui_caption );
			}
		}
	}
}
