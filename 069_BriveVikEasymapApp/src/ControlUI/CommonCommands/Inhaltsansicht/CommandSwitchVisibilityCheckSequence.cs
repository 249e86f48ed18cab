/*
 * Toggles the document setting ContentWindowVisiblityTriState, which the command shows as its
 * checked state and mirrors into the node explorer. The Document setter moves a SettingsChanged
 * subscription from the old document's settings to the new one. The handler copies the setting to
 * the explorer and refreshes the command, so changes made elsewhere also reach the explorer.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.App.Properties;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.TreeNodeExplorer.Commands;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands.Inhaltsansicht
{
	class CommandSwitchVisibilityCheckSequence : NodeExplorerCommand, IEMDocumentProperty
	{
		EMDocument m_doc;

		public CommandSwitchVisibilityCheckSequence(IContainer c)
		  : base(c, ControlUI_Resources.cmdContentWindowVisibilityTriState)
		{
		}

		/// <summary>
		/// Checked, meaning the tri-state setting is on, selects the two-state image key; unchecked
		/// selects the three-state one.
		/// </summary>
		protected override string GetXamlImageKey()
		{
			if (Checked)
				return "ControlUI_CommonCommands_Resources.Check2States";
			else
				return "ControlUI_CommonCommands_Resources.Check3States";
		}

		protected override string GetXamlImageContent()
		{
			if (Checked)
				return ControlUI_CommonCommands_Resources.Check2States;
			else
				return ControlUI_CommonCommands_Resources.Check3States;
		}


		public EMDocument Document
		{
			get { return m_doc; }
			set {
				// Unsubscribing before replacing the document keeps the old settings from calling
				// this command.
				if (m_doc?.DocumentSettings != null)
				{
					m_doc.DocumentSettings.SettingsChanged -= DocumentSettings_SettingsChanged;
				}

				m_doc = value;

				if (m_doc?.DocumentSettings != null)
				{
					m_doc.DocumentSettings.SettingsChanged += DocumentSettings_SettingsChanged;
				}
			}
		}

		void DocumentSettings_SettingsChanged(object sender, EventArgs e)
		{
			if (NodeExplorer != null)
			{
				NodeExplorer.ContentWindowVisiblityTriState = Document.DocumentSettings.ContentWindowVisiblityTriState;
			}
			Update();
		}
		#region overrides

		protected override bool CalcEnabled()
		{
			return base.CalcEnabled() && Document != null;
		}
		protected override bool CalcChecked()
		{
			if (Document == null) return false;

			return Document.DocumentSettings.ContentWindowVisiblityTriState;
		}

		protected override void OnExecute(NodeExplorer nodeExplorer)
		{
			// The counter rejects a nested execution while the setting assignment, which may raise
			// SettingsChanged, is in progress.
			if (Document == null || m_nExecuting > 0) return;

			m_nExecuting++;
			bool val = Document.DocumentSettings.ContentWindowVisiblityTriState;
			Document.DocumentSettings.ContentWindowVisiblityTriState = !val;
			m_nExecuting--;
			Update(new BriveVik.Common.CommandSupport.WinformsExecutionContext(nodeExplorer));
		}
		#endregion

		int m_nExecuting = 0;
	}
}
