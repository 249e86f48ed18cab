using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Easymap.App.Kopplung.Legenden
{
	/// <summary>
	/// Connects the entries of a content legend with the provider (analysis or layer) they
	/// describe. A legend entry region that is to be shown highlighted is handed to the
	/// DrawHighlightedRegion handlers, which draw the highlight (see
	/// EMAnalysisContentLegendUI.DrawHighlightedRegion).
	/// </summary>
	public class EntryToProviderConnector : IDisposable
	{
		public EMDocument Document { get; set; }

		/// <summary>
		/// The legend whose entries are connected.
		/// </summary>
		public LegendComponent Legende { get; set; }

		public event EventHandler<DrawHighlightedRegionEventArgs> DrawHighlightedRegion;

		/// <summary>
		/// Lets the handlers draw the highlight of one entry region; true when a handler drew it.
		/// </summary>
		public bool OnDrawHighlightedRegion(IGraphics graphics, ParallelogramF region)
		{
			var handler = DrawHighlightedRegion;
			if (handler == null || Legende == null || region == null)
				return false;
			var args = new DrawHighlightedRegionEventArgs(graphics, region);
			handler(this, args);
			return args.Handled;
		}

		public void Dispose()
		{
			DrawHighlightedRegion = null;
			Legende = null;
			Document = null;
		}
	}

	/// <summary>
	/// Region of a legend entry to be drawn highlighted; a handler that drew it sets Handled.
	/// </summary>
	public class DrawHighlightedRegionEventArgs : EventArgs
	{
		public DrawHighlightedRegionEventArgs(IGraphics graphics, ParallelogramF region)
		{
			Graphics = graphics;
			Region = region;
		}

		public IGraphics Graphics { get; private set; }

		public ParallelogramF Region { get; private set; }

		public bool Handled { get; set; }
	}
}
