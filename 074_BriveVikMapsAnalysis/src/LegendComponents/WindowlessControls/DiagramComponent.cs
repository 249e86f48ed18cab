/*
 * Shows a one-dimensional chart for a single data entry as a windowless component and keeps the
 * component's location matched to the chart's drawn extent. Setting MultiChart, DiagramHeight or
 * ChartValues runs InitSizes, which passes the height and the values to the chart's
 * SetSizeForSpecificValues and then calls AdaptLocation. AdaptLocation gets a target from
 * GetCorrectedLocation, which calls PaintChart without graphics to measure the chart around the
 * pivot. It assigns that target only when the difference exceeds a tolerance, with changed events
 * suspended. The chart's Changed event triggers the same relocation and a repaint.
 */
using System.Linq;
using BriveVik.Charts;
using BriveVik.Charts.Internal;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents;
using DoubleArrayConverter = BriveVik.Charts.Internal.DoubleArrayConverter;

namespace BriveVik.Maps.Analysis.LegendComponents.WindowlessControls
{
    public class DiagramComponent : WindowlessComponent
    {
        private BaseOneDimChart m_multiChart;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public DiagramComponent()
        {
        }

        /// <summary>
        /// Das anzuzeigende MultiChart
        /// </summary>
        public BaseOneDimChart MultiChart
        {
            get => m_multiChart;
            // The handler is removed from the previous chart first, so that chart's changes no
            // longer move this component. Sizes are recomputed for the new chart before the
            // handler is attached to it.
            set
            {
                if (m_multiChart != null)
                {
                    m_multiChart.Changed -= m_multiChart_Changed;
                }
                m_multiChart = value;
                InitSizes();
                m_multiChart.Changed += m_multiChart_Changed;
            }
        }

        /// <inheritdoc />
        protected override bool ClipAtLocation
        {
            // Painting is not clipped to Location, so chart parts that reach past the measured
            // rectangle stay visible.
            get => false;
        }

        /// <summary>
        /// Internal entry point that reruns sizing with the current DiagramHeight and ChartValues.
        /// </summary>
        internal void RecalcSizes()
        {
            InitSizes();
        }

        /// <summary>
        /// A change to the chart can alter its extent, so the location is corrected before the
        /// repaint is requested.
        /// </summary>
        private void m_multiChart_Changed(object sender, System.EventArgs e)
        {
            AdaptLocation();
            Invalidate();
        }

        private float m_diagramHeight = 1;

        /// <summary>
        /// Kantenlänge des Diagramms im für die Zuweisung der Geometriegrößen 
        /// gültigen Gradfmaß
        /// </summary>
        public float DiagramHeight
        {
            get
            {
                return m_diagramHeight;
            }
            set
            {
                m_diagramHeight = value;
                InitSizes();
            }
        }

        private double[] m_values;

        /// <summary>
        /// Der auzuzeigende Dateneintrag
        /// </summary>
        public double[] ChartValues
        {
            get
            {
                return m_values;
            }
            set
            {
                m_values = value;
                InitSizes();
            }
        }

        /// <summary>
        /// Lazily yields each value as a nullable double. When no values are set it yields nothing,
        /// so PaintChart receives an empty array.
        /// </summary>
        private System.Collections.Generic.IEnumerable<double?> NullableValues
        {
            get
            {
                if (m_values != null)
                {
                    foreach (double d in m_values)
                    {
                        yield return d;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing while no chart is assigned. Otherwise the chart sizes itself for these
        /// specific values, and the location is then refitted to the new size.
        /// </summary>
        protected void InitSizes(double CoordDiagramSize)
        {
            if (m_multiChart == null)
            {
                return;
            }

            double?[] objSampleValues = DoubleArrayConverter.ToDoubleNullableArray(m_values);

            m_multiChart.SetSizeForSpecificValues(CoordDiagramSize, objSampleValues);

            AdaptLocation();
        }

        protected void InitSizes()
        {
            InitSizes(DiagramHeight);
        }
        #region Component's Overrides

        protected override void internalDrawContent(PaintArgs e)
        {
            if (m_multiChart == null)
            {
                return;
            }

            // The chart is drawn centered on the pivot, the same point GetCorrectedLocation
            // measures around.
            m_multiChart.PaintChart(e.Graphics, Location.Pivot, NullableValues.ToArray());
        }

        protected override void AdaptLocation()
        {
            if (Location == null)
            {
                return;
            }

            BriveVik.Drawing.Drawing2D.ParallelogramF objCorrLoc = GetCorrectedLocation(Location);
            // The tolerance scales with the larger side. For example, with a corrected size of 4
            // by 2 and a tolerance of 0.01, differences up to 0.04 leave Location untouched.
            float fMaxDiff = System.Math.Max(objCorrLoc.Width, objCorrLoc.Height) * UpdateLocationTolerance;
            if (Location.Equals(objCorrLoc, fMaxDiff))
            {
                return;
            }

            // Changed events stay suspended and AutomaticResizing stays raised while Location is
            // assigned. The finally block undoes both even if the assignment throws.
            SuspendChangedEvent();
            AutomaticResizing++;

            try
            {
                Location = objCorrLoc;
            }
            finally
            {
                AutomaticResizing--;
                ResumeChangedEvent();
            }
        }

        public override BriveVik.Drawing.Drawing2D.ParallelogramF GetCorrectedLocation(BriveVik.Drawing.Drawing2D.ParallelogramF par)
        {
            // With no chart or no chart parts there is nothing to measure, so the given location
            // is kept as it is.
            if (m_multiChart == null || m_multiChart.ChartParts.Count == 0)
            {
                return par;
            }

            // Call PaintChart at first as called below to allow recalculation of the sizes.
            RectangleF minRectangle = m_multiChart.PaintChart(null, par.Pivot, NullableValues.ToArray());
            // Only the pivot of the incoming location is used; its size is replaced by the minimal
            // rectangle the chart reports.
            return new BriveVik.Drawing.Drawing2D.ParallelogramF(minRectangle);
        }
        #endregion

    }
}
