/*
 * Holds the inputs for enumerating a metafile onto integer destination points; the source
 * rectangle and unit are nullable, so either may be left unset.
 */
using BriveVik.Drawing.Imaging;
using System;

namespace BriveVik.Drawing
{
	public class EnumerateMetafileArgs
	{
        public Point[] DestinationPoints { get; set; }

        public Rectangle? SourceRect { get; set; }

        public GraphicsUnit? Unit { get; set; }

        public ImageAttributes ImageAttributes { get; set; }

        public EnumerateMetafileProc Callback { get; set; }

        public IntPtr CallbackData { get; set; }
    }
}
