/*
 * Sorts the document's pages in ascending order from the node explorer and rebuilds its tree to
 * match.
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
	class CommandSortAsc : NodeExplorerCommand, IEMDocumentProperty
	{
		public CommandSortAsc(IContainer c)
			: base(c, ControlUI_Resources.SortPapersAsc)
		{
		}

		protected override void Dispose(bool disposing)
		{
			Document = null;
			base.Dispose(disposing);
		}

		protected override string GetXamlImageContent()
		{
			return Resources.SortAscending;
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

			// The explorer property, not the argument, is checked; a disposed explorer or a
			// missing document ends the command without any effect.
			if (NodeExplorer == null) return;
			if (NodeExplorer.IsDisposed) return;
			if (Document == null) return;

			// Updates stay suspended while sorting and rebuilding, and ResumeUpdate runs in
			// finally so an exception cannot leave the explorer suspended.
			NodeExplorer.SuspendUpdate();
			try
			{
				DocumentHelper.SortPapers(Document, false);
				NodeExplorer.RebuildTree();
			}
			finally
			{
				NodeExplorer.ResumeUpdate();
			}
		}
	}
}
