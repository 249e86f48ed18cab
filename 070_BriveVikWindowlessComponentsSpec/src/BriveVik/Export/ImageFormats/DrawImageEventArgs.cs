using System;
using System.IO;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Export.ImageFormats
{
	/// <summary>
	/// Argumente für die DrawImage-Delegaten.
	/// </summary>
	public class DrawImageEventArgs : EventArgs
	{
        #region Constructors (1) 
        /// <summary>
        /// Erzeugt die Argumente für die DrawImage-Delegaten, die beim Bildschreiben aufgerufen werden.
        /// </summary>
        /// <param name="stream">Stream, in den das resultierende Bild geschrieben wird.</param>
        /// <param name="paintableArea">Fläche, in die maximal You Die darstellt.</param>
        public DrawImageEventArgs(Stream stream, ParallelogramF srcBounds, Rectangle paintableArea)
        {
            Stream = stream;
            m_srcBounds = srcBounds;
            m_PaintableArea = paintableArea;
            // Circle is the default drawing action until a handler sets another.
            DrawAction = DrawAction.Circle;
        }
        #endregion Constructors 

        #region Public Properties (7) 
		public IGraphics? Graphics { get; set; }

		private Rectangle m_PaintableArea;
		public Rectangle PaintableArea
		{
			get { return m_PaintableArea; }
			set { m_PaintableArea = value; }
		}

		IImage? m_Image;

		public IImage? Image
		{
			get { return m_Image; }
			set { m_Image = value; }
		}

		bool m_cancel = false;
		/// <summary>
		/// A handler sets this to true to stop the image from being written.
		/// </summary>
		public bool Cancel
		{
			get { return m_cancel; }
			set { m_cancel = value; }
		}

		/// <summary>
		/// Set only in the constructor; read-only afterwards.
		/// </summary>
		ParallelogramF m_srcBounds;
		public ParallelogramF SrcBounds
		{
			get { return m_srcBounds; }
		}

		Stream? m_Stream;
		/// <summary>
		/// Stream, in den das resultierende Bild geschrieben wird.
		/// </summary>
        public Stream Stream
        {
            // The null-forgiving access means this returns null after DisposeObjects has run.
            get { return m_Stream!; }
            internal set { m_Stream = value; }
        }

        /// <summary>
        /// When true, DisposeObjects leaves Image, and in derived classes the bitmap, to the
        /// caller.
        /// </summary>
        public bool PreserveImage { get; set; } = false;
        #endregion Public Properties 

        #region Public Methods (1) 

        /// <summary>
		/// Wird aufgerufen, wenn dieses Objekt nicht mehr gebraucht wird.
		/// </summary>
		public virtual void DisposeObjects()
		{
			// Closes the output stream, then clears it so a second call does nothing.
			if (Stream != null)
			{
				Stream.Close();
				Stream = null;
			}

            if (Graphics != null)
            {
                Graphics.Dispose();
                Graphics = null;
            }

            // The image is owned by these args unless PreserveImage is set. AutoDispose is
            // asserted because nothing else would release it.
            if (Image != null && !PreserveImage)
			{
                TraceHelper.Assert(Image.AutoDispose, "AutoDispose sollte 'true' sein, weil das Bild der Argumentenklasse gehört und ansonsten nicht freigegeben wird.");
				Image.Dispose();
				Image = null;
			}
		}
        #endregion Public Methods 

        public DrawAction DrawAction { get; set; }
    }
}
