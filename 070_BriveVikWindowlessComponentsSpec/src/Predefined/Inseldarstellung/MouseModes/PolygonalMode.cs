/*
 * Mouse mode that takes a clicked polygon as the mask. When the base mode finishes, the polygon is
 * stored in Mask and ModeFinished is raised. Tag is a free slot for the caller, and the static
 * DefaultCursor replaces the base cursor for all instances when it is set.
 */
using System;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.WindowlessComponents.Special.Mouse;
using System.Windows.Forms;

namespace BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.MouseModes
{
    public class PolygonalMode: WindowlessComponents.Special.Mouse.ClickPolyMode, IInseldarstellungMode
    {
        PolygonF m_fPoly;
        object m_tag;

        /// <summary>
        /// Static, so it applies to all PolygonalMode instances; null means the base class cursor
        /// is used.
        /// </summary>
        public static Cursor DefaultCursor = null;

        public PolygonalMode(WindowlessHostControl whc) : base(whc)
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
            get { return BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.MouseModes.MouseModes_Resources.FreihandPolygon; }
        }

        public event EventHandler ModeFinished;
        #endregion
        /// <summary>
        /// Stores the finished polygon before raising ModeFinished, so handlers read the new Mask;
        /// before the first finish Mask is null.
        /// </summary>
        protected override void Finish(PolygonF poly)
        {
            m_fPoly = poly;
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
