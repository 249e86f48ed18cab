using System.IO;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.GDI.Interop;
using BriveVik.WindowlessComponents.Special.Special;

namespace BriveVik.Export.ImageFormats
{
	/// <summary>
	/// Argumente für die DrawImage-Delegaten.
	/// </summary>
	public class RasterDrawImageEventArgs : DrawImageEventArgs
	{
		/// <summary>
		/// Erzeugt die Argumente für die DrawImage-Delegaten, die beim Bildschreiben aufgerufen werden.
		/// </summary>
		/// <param name="stream">Stream, in den das resultierende Bild geschrieben wird.</param>
		/// <param name="paintableArea">Fläche, in die maximal You Die darstellt.</param>
		public RasterDrawImageEventArgs(Stream stream, ParallelogramF srcBounds, Rectangle paintableArea)
			: base(stream, srcBounds, paintableArea)
		{
		}

		HybridBitmap? m_HybridBitmap;

		public HybridBitmap? HybridBitmap
		{
			get { return m_HybridBitmap; }
			set { m_HybridBitmap = value; }
		}

		/// <summary>
		/// Not released by DisposeObjects.
		/// </summary>
		public QuickDrawSection? QuickDrawSection { get; set; }

		/// <summary>
		/// Wird aufgerufen, wenn dieses Objekt nicht mehr gebraucht wird.
		/// </summary>
		public override void DisposeObjects()
		{
			// The base class closes the stream and graphics and releases the image before the
			// bitmap here is handled.
			base.DisposeObjects();

			// Follows the same ownership rule as Image: kept when PreserveImage is true, otherwise
			// disposed and cleared so repeated calls are harmless.
			if (HybridBitmap != null && !PreserveImage)
			{
				HybridBitmap.Dispose();
				HybridBitmap = null;
			}
		}
	}
}
