/*
 * Float-coordinate counterpart of the metafile enumeration arguments; the source rectangle and
 * unit are nullable, so either may be left unset, and callback data is a raw pointer.
 */
using BriveVik.Drawing.Imaging;
using System;

namespace BriveVik.Drawing
{
	public class EnumerateMetafileArgsF
	{
        public PointF[] DestinationPoints { get; set; }

        public RectangleF? SourceRect { get; set; }

        public GraphicsUnit? Unit { get; set; }

        public ImageAttributes ImageAttributes { get; set; }

        public EnumerateMetafileProc Callback { get; set; }

        public IntPtr CallbackData { get; set; }
    }
}
