using System;
using System.Threading.Tasks;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.MapViewHelper.MapChange;
using BriveVik.Maps.Providers;
using BriveVik.Undo;

namespace BriveVik.Easymap.App.ControlUI.MapChange
{
	/// <summary>
	/// Switching the map base in an Easymap document: the document's undo manager records the change,
	/// and a registered handler (the aggregation plug-in) may take over the replacement of a layer
	/// that aggregation structures are built on. Subclasses decide which layers are switched.
	/// </summary>
	public abstract class EMCommandKartengrundlagenWechseln : CommandKartengrundlagenWechseln
	{
		/// <summary>
		/// One layer about to be replaced; a handler sets <see cref="Handled"/> when it did the
		/// replacement itself.
		/// </summary>
		public class ReplaceLogicalLayerArgs : EventArgs
		{
			public ReplaceLogicalLayerArgs(EMDocument document, IGeographicStructureBased component, ILogicalLayer replacement)
			{
				Document = document;
				Component = component;
				Replacement = replacement;
			}

			public EMDocument Document { get; private set; }

			public IGeographicStructureBased Component { get; private set; }

			public ILogicalLayer Replacement { get; private set; }

			public bool Handled { get; set; }
		}

		/// <summary>
		/// Called for every layer before it is replaced (set by the aggregation plug-in while it is loaded).
		/// </summary>
		public static Func<ReplaceLogicalLayerArgs, Task> ReplaceAggregateBaseLayersFunc { get; set; }

		protected EMCommandKartengrundlagenWechseln(EMDocument doc)
		{
			Document = doc;
		}

		public EMDocument Document { get; set; }

		protected override UndoManager GetUndoManager(IServiceProvider serviceProvider)
		{
			return Document?.UndoManager ?? base.GetUndoManager(serviceProvider);
		}

		protected override async Task ReplaceLogicalLayerCore(IGeographicStructureBased srcLayerToChange, ILogicalLayer logLayeReplacement, MapChangeContext mapChangeContext)
		{
			var handler = ReplaceAggregateBaseLayersFunc;
			if (handler != null)
			{
				var args = new ReplaceLogicalLayerArgs(Document, srcLayerToChange, logLayeReplacement);
				await handler(args);
				if (args.Handled)
					return;
			}
			await base.ReplaceLogicalLayerCore(srcLayerToChange, logLayeReplacement, mapChangeContext);
		}
	}
}
