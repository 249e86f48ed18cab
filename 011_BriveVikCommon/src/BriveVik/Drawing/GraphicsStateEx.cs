/*
 * Holds a saved graphics state together with an optional matrix and clip, each paired with its own
 * validity flag, plus the graphics object it was created for and two ID numbers.
 */
using System;
using Drawing2D = BriveVik.Drawing.Drawing2D;

namespace BriveVik.Drawing
{
    public class GraphicsStateEx : IGraphicsStateEx
    {
        public GraphicsStateModes Mode { get; set; }

        public GraphicsStateExTypes StateType { get; set; }

        public Drawing2D.GraphicsState State { get; set; }

        private Drawing2D.Matrix m_Matrix;
        /// <summary>
        /// Setting Matrix does not set MatrixValid, and the getter throws InvalidOperationException
        /// while MatrixValid is false, so callers must set both.
        /// </summary>
        public Drawing2D.Matrix Matrix
        {
            get
            {
                if(!MatrixValid)
                    throw new InvalidOperationException("95478683: Matrix not available");

                return m_Matrix;
            }
            set
            {
                m_Matrix = value;
            }
        }

        public bool MatrixValid { get; set; }
        
        private IRegion m_clip;
        /// <summary>
        /// Guarded by ClipValid the same way Matrix is.
        /// </summary>
        public IRegion Clip
        {
            get
            {
                if(!ClipValid)
                    throw new InvalidOperationException("95478684: Clip not available");

                return m_clip;
            }
            set
            {
                m_clip = value;
            }
        }

        public bool ClipValid { get; set; }

        public IGraphics CreatedFor { get; set; }

        public long TrackID { get; set; }

        public long NestedID { get; set; }
    }
}
