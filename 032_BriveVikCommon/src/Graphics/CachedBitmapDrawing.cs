using System.IO;
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;

namespace BriveVik.Common.Graphics
{
	/// <summary>
	/// Performs a bitmap drawing (<see cref="BitmapDrawing"/>) but stores the bitmap in a file in case a second call to the
	/// class uses the same filename).
	/// </summary>
	public class CachedBitmapDrawing
	{
        /// <summary>
        /// Determins if the system should try to do the drawing from a bitmap. Simply draws on the current graphics, if false.
        /// </summary>
        public bool EnableBitmapDrawing { get; set; }=true;

		BitmapDrawing _bitmapDrawing;
		readonly string _filename;
		readonly ImageFormat _imageFormat;

		/// <summary>
		/// Creates the CachedBitmapDrawing instance.
		/// </summary>
		/// <param name="filename"></param>
		/// <param name="imageFormat"></param>
		public CachedBitmapDrawing(string filename, ImageFormat imageFormat) {
			_filename = filename;
			_imageFormat = imageFormat;
		}

		/// <summary>
		/// Must be called to start bitmap based drawing.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="paintableArea"></param>
		/// <returns></returns>
		public IGraphics Begin(IGraphics g, RectangleF paintableArea) {
			// A null return from this method means the cached image is already drawn; any other
			// value is the graphics to draw on.
			if(!EnableBitmapDrawing)
				return g;
			// if one side > 550 pixels the cache is not used
			var pAreaDev=paintableArea.TransformRect(g.Transform);
			// in large views scaling does not really work
			if(pAreaDev.Width>550.0f || pAreaDev.Height>550.0f)
				return g;

			// do we have an image for the required size in cache?
			if(File.Exists(_filename)) {
				// A cached file is reused only when it is larger than 80 percent of the target in
				// both directions; for a 500 by 400 area, above 400 by 320.
				using(var imgSaved = g.DrawingFactory.CreateBitmap(_filename))
				{
					var largeEnough=imgSaved.Width>pAreaDev.Width*0.8f && imgSaved.Height>pAreaDev.Height*0.8f;
					if(largeEnough) {
						// use this
						// yes, just use it!
						BitmapDrawing.DrawBitmap(g, imgSaved, paintableArea);
						// The caller must stop drawing when null comes back, and End then does
						// nothing since no bitmap drawing was started.
						return null; // signal this routine that we are done
					}
				}
			}

			// no, no suitable file found; we draw on bitmap first
			_bitmapDrawing = new BitmapDrawing();
			// The bitmap stays open until End, which saves it to the cache file before drawing it.
			var g2 = _bitmapDrawing.Begin(g, paintableArea);

			return g2;
		}

		/// <summary>
		/// Must be called to finish the drawing task.
		/// </summary>
		public void End() {
			// Nothing is saved when Begin returned early, whether by disabled caching, a large
			// area or a cache hit.
			if(!EnableBitmapDrawing || _bitmapDrawing==null)
				return;

			// save image
			try {
				_bitmapDrawing.GetBitmap().Save(_filename, _imageFormat);
			} finally {
				_bitmapDrawing.End();
				_bitmapDrawing=null;
			}
		}
	}
}
