/*
 * Measures the length of a polyline that the user clicks out on the host and reports it as status
 * text while the mode is active. ClickPolyMode collects the points in m_polygon and calls
 * SetMausStatus. That method hands the current container to GetMeasurementText, which measures in
 * the plane, through a projection or in geographic metres, depending on whether the container or
 * an ancestor is a GeographicArea.
 */
using System;
using System.Windows.Forms;

using BriveVik.Common.UIElements;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Drawing;
using BriveVik.Common.Interfaces;
using System.IO;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Mouse.Internal;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.Geometry;
using BriveVik.Drawing.Drawing2D;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents.Special.Mouse
{
    public class MeasureDistanceMode : ClickPolyMode
    {
        /// <summary>
        /// Builds one cursor for the whole type from embedded resource bytes and closes the stream
        /// only after the Cursor has been built. Assigning DefaultCursor changes the cursor of
        /// every instance.
        /// </summary>
        static MeasureDistanceMode()
        {
            System.IO.MemoryStream myStream = new System.IO.MemoryStream(Properties.Resources.FolieFromObj);
            DefaultCursor = new Cursor(myStream);
            myStream.Close();
        }

        public MeasureDistanceMode(WindowlessHostControl c) : base(c)
        {
        }

        /// <summary>
        /// Completing the polygon only raises Finished, because the measurement has already gone
        /// out through the status callback.
        /// </summary>
        protected override void Finish(PolygonF poly)
        {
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

        /// <summary>
        /// Returns wc itself or the nearest ancestor that is a GeographicArea, found by walking up
        /// Parent recursively, or null once the root is passed. wc must not be null, because its
        /// Parent is read.
        /// </summary>
        protected Predefined.GeographicArea GetGeographicArea(WindowlessContainer wc)
        {
            var ga = wc as Predefined.GeographicArea;

            if (ga != null)
                return ga;

            if (wc.Parent == null)
                return null;

            return GetGeographicArea(wc.Parent);
        }

        /// <summary>
        /// When set, this static delegate replaces metre measurement for every instance. It
        /// receives projected point pairs, and their sum is printed as a raw number with no unit.
        /// </summary>
        public static Func<PointF, PointF, double> DbgDistance { get; set; }

        /// <summary>
        /// Uses the single selected object when it is a container and otherwise the host's
        /// selection target, which may be null.
        /// </summary>
        protected WindowlessContainer CurrentContainer
        {
            get
            {
                var uqso = Host.UniqueSelectedObject as WindowlessContainer;

                if (uqso != null)
                    return uqso;
                else
                    return Host.SelectionTarget;
            }
        }

        /// <summary>
        /// Returns early if there is no callback or no container. While inactive it sends a null
        /// text. LastStatusText always matches what was sent, and exceptions are shown through
        /// TraceHelper rather than passed on to the mouse handling.
        /// </summary>
        sealed protected override void SetMausStatus()
        {
            if (StatusReportCallback == null)
                return;

            var wc = CurrentContainer;
            if (wc == null)
                return;

            try
            {
                string txt = null;

                if (Active)
                {
                    txt = GetMeasurementText(wc);
                }
                LastStatusText = txt;
                StatusReportCallback.SetStatus(ModeHint, txt);
            }
            catch (Exception x)
            {
                TraceHelper.DisplayError(null, x, Properties.Resources.EntfernungMessen, true);
            }
        }

        protected virtual string GetMeasurementText(WindowlessContainer wc)
        {
            var ga = GetGeographicArea(wc);
            string txt = null;

            if (ga == null)
            {
                // Circumference minus the closing edge gives the open path length. For (0,0),
                // (3,0), (3,4), a perimeter of 12 less the closing edge of 5 leaves 7.
                double d = m_polygon.Circumference;
                var ap = m_polygon.Points;

                if (ap.Length != 0)
                {
                    var lt = new LineF(ap[0], ap[ap.Length - 1]);
                    d -= lt.Length;
                }

                // The points are in device coordinates, so the inverse transform scales the length
                // into container units.
                float len = wc.InverseCompositeTransform.TransformSize((float)d);

                if (wc is IGeometricFormatter)
                {
                    txt = (wc as IGeometricFormatter).FormatDistance(len);
                }
                else
                {
                    txt = DefaultFormatter.FormatDistance(len);
                }
            }
            else if (DbgDistance != null)
            {
                double d = 0;
                PointF[] ap = m_polygon.Points;
                // Points are copied into area coordinates and then projected. With fewer than two
                // points the result is 0.
                var aap = ga.InverseCompositeTransform.TransformPointsCopy(ap);

                for (int k = 1; k < aap.Length; k++)
                {
                    var p0 = ga.ProjectionObject.Transform(aap[k - 1]);
                    var p1 = ga.ProjectionObject.Transform(aap[k]);

                    d += DbgDistance(p0, p1);
                }

                txt = d.ToString();
            }
            else
            {
                double totalLength = 0;
                PointF[] aPoints = m_polygon.Points;
                PointF[] aapt = ga.InverseCompositeTransform.TransformPointsCopy(aPoints);

                // N points give N-1 measured segments and no closing edge.
                for (int k = 1; k < aapt.Length; k++)
                {
                    var len = ga.Measure(aapt[k - 1], aapt[k], MetricUnit.meter);

                    totalLength += len; // meter
                }
                txt = Predefined.GeographicArea.FormatMeterDistance((float)totalLength);
            }

            var r = Properties.Resources.Laenge + ": " + txt;

            return r;
        }

        public string LastStatusText { get; private set; }

        protected override void AddContextCommands(ToolStripItemCollection items)
        {
            base.AddContextCommands(items);

            // Hides the first context command that the base class added.
            items[0].Visible = false;
        }

        protected override bool FinishOnRightClickIfNoContextMenu
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Turns the committed auxiliaries into an image in the geographic area above
        /// CurrentContainer, which must not be null. The path is disposed after the call returns.
        /// </summary>
        public WindowlessComponent AddAuxiliariesAsImage(ElementFactory elementFactory)
        {
            using (var path = this.Host.DrawingFactory.CreateGraphicsPath(FillMode.Alternate))
            {
                AddCommittedAuxiliaries(path);

                return AddAuxiliariesPathAsImage(path, GetGeographicArea(CurrentContainer), elementFactory);
            }
        }

        public static WindowlessComponent AddAuxiliariesPathAsImage(IGraphicsPath path, WindowlessContainer container, ElementFactory elementFactory)
        {
            Color c = Color.FromArgb(Registry.Default.ReadValue("Settings", "DefaultArrowLineColor", Color.Black.ToArgb()));
            // The width is stored in hundredths of a millimetre, so a stored 25 becomes 0.25 mm
            // and the default gives 0 mm.
            MetricFloat t = new MetricFloat(Registry.Default.ReadValue("Settings", "DefaultArrowLineWidth", 0) / 100f, MetricUnit.mm);

            return PersistAuxiliaryDisplayToImage.AddAsImage(path, container, elementFactory, c, t);
        }
    }
}
