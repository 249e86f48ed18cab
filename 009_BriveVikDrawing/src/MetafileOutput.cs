/*
 * Plays a metafile through a decoder from the shared EmfDecoderFactory instance, using a callback
 * built from the target graphics and draw arguments. IsAvailable reports whether that factory
 * instance exists.
 */
using System;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.MetafileSupport;
namespace BriveVik.Drawing
{
	public class MetafileOutput : IMetafileExport
	{
		public bool IsAvailable()
		{
			return (EmfDecoderFactory.Instance != null);
		}
		public void DrawMetafile(IGraphics g, IMetafile metafile, DrawImageArgsF a)
		{
			MetafileSupport.DefaultEmfDecoderCallback callback = new BriveVik.Drawing.MetafileSupport.DefaultEmfDecoderCallback(g, a);
			IEmfDecoderFactory factory = EmfDecoderFactory.Instance;
			// The factory is read again here, so drawing throws NotSupportedException when no
			// factory is set, even without a prior IsAvailable check.
			if (factory == null)
				throw new NotSupportedException("Es konnte keine Factory für das Erzeugen eines Emf-Decoders gefunden werden.");
			IEmfDecoder decoder = factory.CreateEmfDecoder();
			if (decoder == null)
				throw new InvalidOperationException();
			decoder.PlayMetafile(new PlayMetafileArgs(metafile, callback, g.DrawingFactory));
		}
	}
}
