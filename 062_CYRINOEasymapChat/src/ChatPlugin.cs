/*
 * Adds a chat entry point to the host application. On Initialize it registers the chat command
 * with every document, both those already open and those added later, and puts a chat button into
 * the welcome screen's first-steps group. A click on that button comes back through the
 * welcome-screen action event, which is matched by the shared action key and runs the chat window
 * command for the clicked document. UnInitialize removes the event subscriptions that Initialize
 * made.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CYRINO.Easymap.Chat.Commands;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Easymap.Controls.PropertyView;
using BriveVik.Common.Logging;
using static BriveVik.Easymap.App.MainFormStatic;
using BriveVik.Common.Help;
using BriveVik.Common.Controls.Dialogs.WelcomeScreen;
using BriveVik.Common.Graphics;
using BriveVik.Drawing.Winforms;
using BriveVik.Drawing;

namespace CYRINO.Easymap.Chat
{
	/// <summary>
	/// Dieses Plugin-Objekt ist "statisch", dh. während der gesamten Anwendungslaufzeit aktiv.
	/// 
	///  Es lädt im UI einen neuen Menüpunkt.
	/// </summary>
	public sealed class ChatPlugin : IEMPlugin, IDisposable
	{
		EMPluginManager _Manager;
		/// <summary>
		/// Action key shared by the button built in the opening handler and the check in the action
		/// handler; the two must match for a click to open the chat.
		/// </summary>
		private const string actionChat = "open_chat";

		public ChatPlugin()
		{
		}

		public void Initialize(EMPluginManager manager)
		{
			_Manager = manager;
			// The welcome-screen handlers are subscribed here and removed again in UnInitialize.
			WelcomeScreenOpening += MainFormStatic_WelcomeScreenOpening;
			WelcomeScreenAction += MainFormStatic_WelcomeScreenAction;

			manager.Application.Documents.Added += Documents_Added;

			// Documents opened before the plugin loaded never raise Added, so they are registered
			// here.
			foreach (EMDocument doc in manager.Application.Documents)
			{
				AddDocument(doc);
			}
		}

		private async void MainFormStatic_WelcomeScreenAction(object sender, WelcomeScreenActionArgs e)
		{
			// Other welcome-screen actions fall through untouched; the chat window opens for the
			// document the action was raised on.
			if (e.Item.Action == actionChat)
			{
				var commmand = new CmdChatWindow(e.Document);
				await commmand.ExecuteAsync(e.Document.Form, true);
			}
		}

		private void MainFormStatic_WelcomeScreenOpening(object sender, WelcomeScreenActionArgs e)
		{
			// No button is added when chat can't be used, or when the welcome screen has no group
			// of type "FirstSteps".
			if (!CmdChatWindow.CanUseChat()) return;
			
			var firstStepsGroup = e.WelcomeScreen.Items.FirstOrDefault(g => g.Type == "FirstSteps");
			if (firstStepsGroup == null) return;

			// Image and button size are both scaled by this factor so the entry follows the
			// screen's scaling; the image is rendered against the center panel's back color.
			var autoScaleFactor = e.WelcomeScreen.GetAutoScaleFactor();

			var group = new GroupItem
			{
				ItemType = GroupItemType.CommandButton,
				Action = actionChat,
				Caption = Properties.Resources.CmdChatWindow,
				Link = EMApplication.GetHelpUrl(""),
				Image = XamlImage.GetBitmap(Properties.Resources.AiChat64, new BriveVik.Drawing.Size(64, 64).Scale(autoScaleFactor.FromGDI()), e.WelcomeScreen.PanelCenter.BackColor.FromGDI(), false).ToGDI(),
				Size = new System.Drawing.Size(125, 64).Scale(autoScaleFactor),
				ImageAlignment = System.Drawing.ContentAlignment.TopLeft
			};

			firstStepsGroup.Items.Add(@group);
		}

		public void UnInitialize(EMPluginManager manager)
		{
			manager.Application.Documents.Added -= Documents_Added;
			WelcomeScreenOpening -= MainFormStatic_WelcomeScreenOpening;
			WelcomeScreenAction -= MainFormStatic_WelcomeScreenAction;
			_Manager = null;
		}

		void Documents_Added(object sender, EventArgs e)
		{
			// The cast assumes the collection raises Added with the new document as sender.
			var doc = (EMDocument)sender;
			AddDocument(doc);
		}

		void AddDocument(EMDocument doc)
		{
			CmdChatWindow.AddToDocument(doc);
		}

		public void Dispose()
		{
			_Manager = null;
		}
	}
}
