/*
 * Pairs a fixed brush and pen with a per-feature predicate, so that a pass drawing selected
 * features can ask for each feature whether to draw it and with which brush and pen.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using BriveVik.Drawing;
using BriveVik.Projection;


namespace BriveVik.Maps.Providers.SHP.Layer
{
    internal class DrawSelectedCallback
    {
        public DrawSelectedCallback(Brush brush, Pen pen, Predicate<FeatureID> doDraw)
        {
            m_doDraw = doDraw;
            m_brush = brush;
            m_pen = pen;
        }
        /// <summary>
        /// Both out values are assigned before the predicate runs, so the caller gets the stored
        /// brush and pen even when the result is false.
        /// </summary>
        public bool PrepareDrawSelectedFeature(IDrawingFactory fact, FeatureID fid, out Brush? b, out Pen? p)
        {
            p = m_pen;
            b = m_brush;
            return m_doDraw(fid);
        }

        private Predicate<FeatureID> m_doDraw;
        private Brush m_brush;
        private Pen m_pen;
    }
}
