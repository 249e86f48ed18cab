/*
 * Mouse mode that turns a dragged circle into a mask polygon. When the drag finishes, it builds a
 * PolygonF from the centre point and radius, stores it in Mask and raises ModeFinished. Tag is a
 * free slot for the caller, and the static DefaultCursor replaces the base cursor for all
 * instances when it is set.
 */
using System;
using System.Windows.Forms;
using BriveVik.Drawing;
using BriveVik.Geometry;

namespace BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.MouseModes
{
    public class CircularMode : WindowlessComponents.Special.Mouse.DragCircleMode, IInseldarstellungMode
    {
        PolygonF m_fPoly;
        object m_tag;

        /// <summary>
        /// Static, so it applies to all CircularMode instances; null means the base class cursor is
        /// used.
        /// </summary>
        public static Cursor DefaultCursor = null;

        public CircularMode(WindowlessHostControl whc) : base(whc)
        {
        }
        #region IDisposable Members

        public override void Dispose()
        {
            // Drops ModeFinished subscribers before base disposal so they are not kept alive by
            // the mode.
            ModeFinished = null;
            base.Dispose();
        }

        #endregion
        #region IInseldarstellungMode Members

        public string Description
        {
            get { return BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.MouseModes.MouseModes_Resources.FreihandKreis; }
        }

        public event EventHandler ModeFinished;
        #endregion
        /// <summary>
        /// Mask is null until this has run; handlers of ModeFinished can read it because it is set
        /// before the event is raised.
        /// </summary>
        protected override void Finish(Point pt, int radius)
        {
            m_fPoly = new PolygonF((PointF)pt, radius, 360);
            if (ModeFinished != null)
                ModeFinished(this, EventArgs.Empty);
        }

        public PolygonF Mask
        {
            get { return m_fPoly; }
        }

        #region IInseldarstellungMode Members


        public object Tag
        {
            get { return m_tag; }
            set { m_tag = value; }
        }

        #endregion

 
      public override Cursor Cursor
      {
         get { return DefaultCursor == null ? base.Cursor : DefaultCursor; }
      }

    }
}
