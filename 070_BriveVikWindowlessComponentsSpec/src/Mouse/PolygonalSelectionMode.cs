/*
 * Selects the host's components inside a polygon that the user clicks out. ClickPolyMode gathers
 * the points and calls Finish. Finish passes the polygon and the containment handler to
 * SelectionHelper and then raises Finished.
 */
using System.Windows.Forms;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents.Special;
using Geo = BriveVik.Geometry;
using BriveVik.WindowlessComponents.Special.Mouse.SelectionHelper;

namespace BriveVik.WindowlessComponents.Special.Mouse
{
    public class PolygonalSelectionMode : ClickPolyMode
    {
        static PolygonalSelectionMode()
        {
            System.IO.MemoryStream myStream = new System.IO.MemoryStream(Properties.Resources.FolieFromObj);
            DefaultCursor = new Cursor(myStream);
            myStream.Close();
        }

        public PolygonalSelectionMode(WindowlessHostControl c) : base(c)
        {
        }

        /// <summary>
        /// Defaults to WindowlessComponent.CurrentPolygonHandler. Replacing it changes which
        /// components count as inside the polygon.
        /// </summary>
        private WindowlessComponent.GetInPolygonHandler
                              m_getInPolygonHandler =
            new WindowlessComponent.GetInPolygonHandler(WindowlessComponent.CurrentPolygonHandler);

        public WindowlessComponent.GetInPolygonHandler
               GetInPolygonHandler
        {
            get
            {
                return m_getInPolygonHandler;
            }

            set
            {
                m_getInPolygonHandler = value;
            }
        }

        protected override void Finish(Geo.PolygonF poly)
        {
            // The selection, with progress reported through ProgressReporterEx, finishes before
            // Finished is raised.
            SelectionHelper.SelectionHelper.SelectInPolygon(Host, poly, m_getInPolygonHandler, this.ProgressReporterEx);
            FireFinished();
        }
        public static System.Windows.Forms.Cursor DefaultCursor
        {
            get;
            set;
        }

        public override System.Windows.Forms.Cursor Cursor
        {
            get
            {
                return DefaultCursor;
            }
        }
    }
}
