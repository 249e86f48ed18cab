/*
 * An exception for bitmaps that are too large, which can carry the requested width and height in
 * two public fields. Constructors that take no size leave both fields at zero. The constructor
 * that takes another BitmapTooLargeException reuses that exception's message and size.
 */
using System;
using System.Security.Permissions;

namespace BriveVik.GDI.Interop
{
    /// <summary>
    /// Bitmap too large
    /// </summary>
    public class BitmapTooLargeException : Exception
    {
        /// <summary>
        /// Bitmap width
        /// </summary>
        public int RequestedWidth;

        /// <summary>
        /// bitmap height
        /// </summary>
        public int RequestedHeight;


        /// <summary>
        /// Konstruktor
        /// </summary>
        public BitmapTooLargeException()
            : base()
        { }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public BitmapTooLargeException(string message,
            int reqWidth,
            int reqHeight,
            Exception innerException)
            : base(message, innerException)
        {
            // Stored so that a catch block can read the rejected size; the constructors without
            // size arguments leave these at 0.
            this.RequestedWidth = reqWidth;
            this.RequestedHeight = reqHeight;
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public BitmapTooLargeException(string message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public BitmapTooLargeException(BitmapTooLargeException innerExc)
            : base(innerExc.Message, innerExc)
        {
            // The wrapped exception's size is copied, so the outer one reports the same
            // dimensions; a null argument fails in the base call before this line.
            this.RequestedWidth = innerExc.RequestedWidth;
            this.RequestedHeight = innerExc.RequestedHeight;
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
		public BitmapTooLargeException(string s) : base(s)
        { }

        /// <summary>
        /// Konstruktor
        /// </summary>
		public BitmapTooLargeException(string s, int reqWidth,
            int reqHeight) : base(s)
        {
            this.RequestedWidth = reqWidth;
            this.RequestedHeight = reqHeight;
        }
    }
}
