/*
 * Draws an IMetafile onto graphics; IsAvailable tells whether this export can be used.
 */
using BriveVik.Drawing.Imaging;

namespace BriveVik.Drawing
{
	public interface IMetafileExport
	{
		void DrawMetafile(IGraphics g, IMetafile metafile, DrawImageArgsF a);
		bool IsAvailable();
	}
}
