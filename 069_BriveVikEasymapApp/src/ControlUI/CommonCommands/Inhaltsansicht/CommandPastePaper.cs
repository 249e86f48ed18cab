/*
 * Pastes clipboard content as a new page of the document from the node explorer. The command is
 * enabled only when ClipboardHelper reports that the clipboard holds something to paste that way.
 */
using System;
using System.ComponentModel;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.ClipboardFormats;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.TreeNodeExplorer.Commands;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands.Inhaltsansicht
{
	class CommandPastePaper : NodeExplorerCommand, IEMDocumentProperty
	{
		public CommandPastePaper(IContainer c)
			: base(c, ControlUI_CommonCommands_Resources.PastePaper)
		{
		}

		protected override string GetXamlImageContent()
		{
			return Resources.Paste;
		}

		public EMDocument Document
		{
			get;
			set;
		}

		protected override bool CalcEnabled()
		{
			if (!base.CalcEnabled()) return false;
			try
			{
				// Any exception while querying the clipboard disables the command instead of
				// propagating.
				return (Document != null && ClipboardHelper.ShouldPasteAsNewPage);
			}
			catch (Exception)
			{
				return false;
			}
		}


		protected override void OnExecute(NodeExplorer nodeExplorer)
		{
			// The condition is checked again at execution, because the clipboard may have changed
			// since the enabled state was computed.
			if (ClipboardHelper.ShouldPasteAsNewPage)
			{
				ClipboardHelper.PasteAsNewPage(Document);
			}
			base.OnExecute(nodeExplorer);
		}


		protected override void Dispose(bool disposing)
		{
			Document = null;
			base.Dispose(disposing);
		}
	}
}
