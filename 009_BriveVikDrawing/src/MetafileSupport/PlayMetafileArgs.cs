/*
 * Bundles the metafile, the callback that receives its records, and a drawing factory for one
 * playback; the metafile and callback must not be null.
 */
using System;
using BriveVik.Drawing.Imaging;

namespace BriveVik.Drawing.MetafileSupport
{
	public class PlayMetafileArgs
	{
		public PlayMetafileArgs(IMetafile metafile, IEmfDecoderCallback callback, IDrawingFactory drawingFactory)
		{
			if (metafile == null)
			{
				throw new ArgumentNullException(nameof(metafile));
			}
			if (callback == null)
			{
				throw new ArgumentNullException(nameof(callback));
			}

			Callback = callback;
			Metafile = metafile;
			// drawingFactory is not checked and may be null.
			DrawingFactory = drawingFactory;
		}

		public IEmfDecoderCallback Callback { get; private set; }

		public IMetafile Metafile { get; private set; }

		public IDrawingFactory DrawingFactory { get; private set; }
	}
}
