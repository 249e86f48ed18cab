/*
 * Selects the host's components inside a rectangle that the user drags. DragRectMode supplies the
 * rectangle to Finish, which passes it and the containment handler to SelectionHelper and then
 * raises Finished.
 */
using System.Windows.Forms;

using BriveVik.Common.Graphics.Metric;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Mouse.SelectionHelper;

namespace BriveVik.WindowlessComponents.Special.Mouse
{
    public class RectangularSelectionMode : DragRectMode
    {
        static RectangularSelectionMode()
        {
            System.IO.MemoryStream myStream = new System.IO.MemoryStream(Properties.Resources.FolieFromObj);
            DefaultCursor = new Cursor(myStream);
            myStream.Close();
        }

        public RectangularSelectionMode(WindowlessHostControl c) : base(c)
        {
        }

        private WindowlessComponent.GetInPolygonHandler
                               m_getInPolygonHandler =
             WindowlessComponent.CurrentPolygonHandler;

        public WindowlessComponent.GetInPolygonHandler
               GetInPolygonHandler
        {
            get { return m_getInPolygonHandler; }
            set { m_getInPolygonHandler = value; }
        }

        protected override void Finish(Drawing.Rectangle rt)
        {
            var rtf = new RectangleF(rt);

            // An empty rectangle returns without selecting anything and without raising Finished.
            if (rtf.IsEmpty)
            {
                return;
            }

            SelectionHelper.SelectionHelper.SelectInPolygon(Host, rtf, m_getInPolygonHandler, this.ProgressReporterEx);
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
