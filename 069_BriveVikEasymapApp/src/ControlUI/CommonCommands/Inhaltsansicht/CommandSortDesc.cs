/*
 * Sorts the document's pages in descending order, by passing true to SortPapers, and rebuilds the
 * node explorer's tree; otherwise it works like the ascending sort command.
 */
using System.ComponentModel;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.TreeNodeExplorer.Commands;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands.Inhaltsansicht
{
	class CommandSortDesc : NodeExplorerCommand, IEMDocumentProperty
	{
		public CommandSortDesc(IContainer c)
			: base(c, ControlUI_Resources.SortPapersDesc)
		{
		}

		protected override void Dispose(bool disposing)
		{
			Document = null;
			// Dispose also drops the explorer reference, not just the document.
			NodeExplorer = null;
			base.Dispose(disposing);
		}

		protected override string GetXamlImageContent()
		{
			return Resources.SortDescending;
		}

		public EMDocument Document
		{
			get;
			set;
		}

		protected override bool CalcEnabled()
		{
			return base.CalcEnabled() && Document != null;
		}

		protected override void OnExecute(NodeExplorer nodeExplorer)
		{
			base.OnExecute(nodeExplorer);

			if (NodeExplorer == null) return;
			if (NodeExplorer.IsDisposed) return;
			if (Document == null) return;

			// Suspend and resume bracket both the sort and the rebuild; resuming in finally keeps
			// the explorer usable after an exception.
			NodeExplorer.SuspendUpdate();
			try
			{
				DocumentHelper.SortPapers(Document, true);
				NodeExplorer.RebuildTree();
			}
			finally
			{
				NodeExplorer.ResumeUpdate();
			}
		}
	}
}
