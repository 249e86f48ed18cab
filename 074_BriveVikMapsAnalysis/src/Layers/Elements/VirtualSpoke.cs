using System;
using System.Collections.Generic;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Maps.Analysis.Common;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Maps.Analysis.Layers.Elements
{
    /// <summary>
    /// One spoke (line) of a graph analysis as a selectable child of its GraphAnalysisLayer. The
    /// spoke is identified by the object key of the analysis; its location is the bounding box of
    /// the line in layer coordinates.
    /// </summary>
    [DefaultResourceClass(typeof(Elements_Resources))]
    public class VirtualSpoke : VirtualChildComponent
    {
        protected GraphAnalysisLayer m_gl;
        private object m_key;

        public VirtualSpoke()
        {
        }

        /// <summary>
        /// Connects the spoke to its layer and inserts it as child. Returns false when the
        /// analysis knows no line for the key.
        /// </summary>
        public bool Init(GraphAnalysisLayer gl, object key)
        {
            if (gl == null || gl.Graphanalyse == null)
                return false;

            int index = gl.Graphanalyse.ObjectIndex(key);
            if (index < 0)
                return false;

            PointF ptStart, ptEnde;
            if (!gl.GetLine(index, out ptStart, out ptEnde))
                return false;

            m_gl = gl;
            m_key = key;
            Name = string.Format("{0}.{1}", gl.Name, index);

            SuspendChangedEvent();
            try
            {
                RectangleF frt = RectangleF.FromLTRB(
                    Math.Min(ptStart.X, ptEnde.X), Math.Min(ptStart.Y, ptEnde.Y),
                    Math.Max(ptStart.X, ptEnde.X), Math.Max(ptStart.Y, ptEnde.Y));

                m_gl.BeginInit();
                // Childs is kept sorted by virtual child index, like the symbols of a symbol layer.
                int idx = new List<ILTComponent>(m_gl.Childs).BinarySearch(this, IdentifyableVirtualChildIndexComparer.Instance);
                if (idx < 0)
                    idx = ~idx;
                m_gl.InsertChild(idx, this, new ParallelogramF(frt));
                m_gl.EndInit();

                object id = gl.Graphanalyse.ObjectID(index);
                Caption = id != null
                    ? string.Format("{0} ({1} {2})", Elements_Resources.Speiche, Elements_Resources.Datensatz, id)
                    : string.Format("{0} ({1}. {2})", Elements_Resources.Speiche, index + 1, Elements_Resources.Datensatz);
            }
            finally
            {
                ResumeChangedEvent();
            }
            return true;
        }

        public GraphAnalysisLayer GraphAnalysisLayer
        {
            get { return m_gl; }
        }

        public GraphanalyseImplementation GraphanalyseImplementation
        {
            get { return m_gl?.Graphanalyse?.GraphanalyseImplementation; }
        }

        /// <summary>Straight-line length of the spoke (Luftlinie); null when it can not be determined.</summary>
        public float? Length
        {
            get { return GetSpokeValue(GraphanalyseImplementation.SpokeInfoTypes.Luftlinie); }
        }

        /// <summary>Route distance of the spoke; null when no route is known.</summary>
        public float? Distance
        {
            get { return GetSpokeValue(GraphanalyseImplementation.SpokeInfoTypes.Entfernung); }
        }

        /// <summary>Travel time of the spoke; null when no route is known.</summary>
        public float? Duration
        {
            get { return GetSpokeValue(GraphanalyseImplementation.SpokeInfoTypes.Fahrzeit); }
        }

        private float? GetSpokeValue(GraphanalyseImplementation.SpokeInfoTypes type)
        {
            var impl = GraphanalyseImplementation;
            if (impl == null || m_gl.ProjectionSettings == null)
                return null;

            PointF ptStart, ptEnde;
            if (!m_gl.GetLine(Index, out ptStart, out ptEnde))
                return null;

            try
            {
                object value = impl.GetDistanceValue(type, ptStart, ptEnde, m_gl.ProjectionSettings);
                if (value == null)
                    return null;
                double d = Convert.ToDouble(value);
                if (double.IsNaN(d) || double.IsInfinity(d))
                    return null;
                return (float)d;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The line of the spoke widened by bufferSize on both sides, in layer coordinates; null
        /// when the line can not be determined.
        /// </summary>
        public PolyPolygonF GetBufferPolygon(float bufferSize)
        {
            if (m_gl == null)
                return null;

            PointF ptStart, ptEnde;
            if (!m_gl.GetLine(Index, out ptStart, out ptEnde))
                return null;

            return new PolyPolygonF(new PolygonF(new PointF[] { ptStart, ptEnde }, bufferSize));
        }

        protected override object GetVirtualChildKey()
        {
            return m_key;
        }

        protected override int GetVirtualChildIndex()
        {
            if (m_gl == null || m_gl.Graphanalyse == null)
                return -1;
            return m_gl.Graphanalyse.ObjectIndex(m_key);
        }

        public override SizeMode SizeMode
        {
            get
            {
                return SizeMode.NoChange;
            }
        }

        public override MoveMode MoveMode
        {
            get
            {
                return MoveMode.NoChildInteraction;
            }
        }

        /// <summary>
        /// The layer finds the spokes near the line (GraphAnalysisLayer.GetChildsAt); the frame of a
        /// horizontal or vertical line has no area that a point could lie in.
        /// </summary>
        public override bool HitsOutsiteLocation
        {
            get
            {
                return true;
            }
        }

        public override bool CanDelete
        {
            get
            {
                return false;
            }
        }
    }
}
