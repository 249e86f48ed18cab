using System;
namespace BriveVik.Drawing.Drawing2D
{  
    /// <summary>
    /// Walks one PathData using three independent cursors: figures, markers and runs of path types.
    /// NextSubpath also moves the run cursor to the start of the figure it returns; otherwise each
    /// method moves only its own cursor, and Rewind resets all three together.
    /// </summary>
    public sealed class GraphicsPathIterator:IDisposable
    {
        /// <summary>
        /// Constructs a new instance of the System.Drawing.Drawing2D.GraphicsPathIterator class for the
        /// specified System.Drawing.Drawing2D.GraphicsPath object.
        /// </summary>
        /// <param name="gp">The System.Drawing.Drawing2D.GraphicsPath that is associated with this System.Drawing.Drawing2D.GraphicsPathIterator.</param>
        public GraphicsPathIterator(IGraphicsPath gp)
        {
            // PathData is read once here. Every later call works on this captured object.
            m_pd = gp.PathData;
        }
        internal GraphicsPathIterator(PathData pd)
        {
            m_pd = pd;
        }
        /// <summary>
        /// Represents the path data that the iterator will be working on.
        /// </summary>
        private PathData m_pd;
        /// <summary>
        /// The position in Types and Points where the iterator is currently looking.
        /// </summary>
        int subpathPosition;
        /// <summary>
        /// The position in Types and Points where the iterator is currently looking.
        /// </summary>
        int markerPosition;
        /// <summary>
        /// The position in Types and Points where the iterator is currently looking.
        /// </summary>
        int pathTypePosition;

        private static bool HasFlag(byte btPointType, PathPointType pathPointType, PathPointType mask)
        {
            // Masks the byte and then compares it with an exact value. With PathTypeMask this
            // tests the point type. With a mask equal to the flag, it tests whether that single
            // bit is set.
            bool ret = (btPointType & (byte)mask) == (byte)pathPointType;
            return ret;
        }
        /// <summary>
        /// Returns the next figure (subpath) from the PathData associated with this System.Drawing.Drawing2D.GraphicsPathIterator.
        /// </summary>
        /// <param name="startIndex">The index of the first point of the figure in the path.</param>
        /// <param name="endIndex">The index of the last point of the figure in the path.</param>
        /// <param name="isClosed">true if the next figure is closed; otherwise, false.</param>
        /// <returns>The number of elements in the next figure (subpath).
        /// If next figure returned 0, there are no more figures. startIndex, endIndex and isClosed will be set to 0 and false.</returns>
        public int NextSubpath(out int startIndex, out int endIndex, out bool isClosed)
        {
            // Once past the end, this returns 0 and sets the cursor back to 0, so the call after
            // that starts again from the first figure.
            if (subpathPosition < 0 || subpathPosition >= m_pd.Types.Length)
            {
                subpathPosition = startIndex = endIndex = 0; isClosed = false;
                return 0;
            }
            // The point at the cursor opens the figure, whatever its type.
            startIndex = endIndex = subpathPosition;
            pathTypePosition = subpathPosition;
            subpathPosition++;
            bool isStart = false;
            // The figure ends just before the next Start point, or at the end of the data.
            while (subpathPosition < m_pd.Types.Length)
            {
                isStart = HasFlag(m_pd.Types[subpathPosition], PathPointType.Start, PathPointType.PathTypeMask);
                if (isStart) break;
                endIndex = subpathPosition;
                subpathPosition++;
            }

            // A figure counts as closed only if its last point has the close flag.
            isClosed = HasFlag(m_pd.Types[endIndex], PathPointType.CloseSubpath, PathPointType.CloseSubpath);
            // Example: points 0–3 followed by a Start at 4 give a count of 4 and an endIndex of 3.
            // A lone point gives 1.
            int seconds = subpathPosition - startIndex;
            return seconds;
           
        }
        /// <summary>
        /// Returns the next path type of points in the PathData and information about the points.
        /// </summary>
        /// <param name="pathType">The path type of the points.</param>
        /// <param name="startIndex">The index of the first point of the figure in the path.</param>
        /// <param name="endIndex">The index of the last point of the figure in the path.</param>
        /// <returns>The number of points that share the returned path type, or 0 if there are
        /// no more points in the current subpath.</returns>
        public int NextPathType(out byte pathType, out int startIndex, out int endIndex)
        {
            startIndex = endIndex = 0;
            pathType = 0;
            // Runs are taken only inside the figure returned by the last NextSubpath call, so the
            // result is 0 before the first call and after NextSubpath wraps around.
            if (Count == 0 || subpathPosition == 0)
            {
                return 0;
            }

            int i;
            if (pathTypePosition + 1 < subpathPosition)
            {
                byte pointType;
                // The run type is read from the point after the cursor, because the cursor point
                // is either the figure's start or the last point of the previous run. The `& 7`
                // keeps only the type bits, so marker and close flags are dropped.
                byte st = m_pd.Types[pathTypePosition + 1];
                st &= 7;
                for (i = pathTypePosition + 2; i < subpathPosition; i++)
                {
                    pointType = m_pd.Types[i];
                    pointType &= 7;
                    if (pointType != st)
                    {
                        break;
                    }
                }

                startIndex = pathTypePosition;
                endIndex = i - 1;
                int pointCount = endIndex - startIndex + 1;
                pathType = st;
                // A run that stops before the figure ends leaves its last point as the start
                // of the next run. For types 0,1,1,3,3,3 this gives 0–2 (3 points), then 2–5 (4
                // points), then 0.
                if (i != subpathPosition)
                {

                    pathTypePosition = i - 1;
                }
                else
                {

                    pathTypePosition = i;
                }
                return pointCount;
            }

            return 0;

        }
        /// <summary>
        /// Gets the next set of points that share the same PathMarker.
        /// </summary>
        /// <param name="startIndex">The index of the first point of the figure in the path.</param>
        /// <param name="endIndex">The index of the last point of the figure in the path.</param>
        /// <returns>Returns the number of points that share the same PathMaker. If all points have been enumerated,
        /// startIndex and endIndex are set to 0 and returns 0.
        /// PathMarker is associated with a point in a GraphicsPath. 
        /// The marker indicates the end of a subset of points  (endIndex).</returns>
        public int NextMarker(out int startIndex, out int endIndex)
        {
            // Unlike NextSubpath, this does not wrap around. It keeps returning 0 until Rewind is
            // called.
            if (Count == 0 || markerPosition == Count)
            {

                startIndex = endIndex = 0;
                return 0;
            }
            int i = markerPosition;
            for (; i < Count; i++)
            {
                // A marked point closes its group and is included in it. If no later point is
                // marked, the remaining points form the last group.
                if ((m_pd.Types[i] & (byte)PathPointType.PathMarker) > 0)
                {

                    // Moves past the marked point so the next group starts after it. With 5 points
                    // and a marker at index 2, the calls return 0–2, then 3–4, then 0.
                    i++;
                    break;
                }
            }
            startIndex = markerPosition;
            endIndex = i - 1;
            markerPosition = i;
            return endIndex - startIndex + 1;
        }
        /// <summary>
        /// Gets the number of points in the System.Drawing.Drawing2D.GraphicsPathIterator.
        /// </summary>
        /// <returns>An integer that specifies the number of points in the PathData.</returns>
        public int Count
        {
            get
            {

                // Counts Points, while the other members walk Types. Both arrays are assumed to be
                // the same length.
                return m_pd.Points.Length;
            }
        }
        /// <summary>
        /// Gets the number of sub objects(figures) in the System.Drawing.Drawing2D.GraphicsPathIterator.
        /// </summary>
        /// <returns>An integer that specifies the number of figures in the System.Drawing.Drawing2D.GraphicsPathIterator.
        /// Two figures (subpaths) consisting of 20 and 30 points  would return 2.</returns>
        public int SubpathCount
        {
            get
            {

                int count = 0;
                for (int i = 0; i < m_pd.Types.Length; i++)
                {
                    // This is an exact byte match, so a Start point that carries any flag bits is
                    // not counted.
                    if (m_pd.Types[i] == (byte)PathPointType.Start)
                    {
                        count++;
                    }
                }
                return count;
            }
        }
        /// <summary>
        /// Indicates whether the System.Drawing.Drawing2D.GraphicsPathIterator contains curves.
        /// </summary>
        /// <returns>true if the System.Drawing.Drawing2D.GraphicsPath contains curve data; otherwise, false.</returns>
        public bool HasCurve()
        {
            for (int i = 0; i < m_pd.Types.Length; i++)
            {
                // This is an exact byte match, so a Bezier point that carries a marker or close
                // flag is not matched.
                if (m_pd.Types[i] == (int)PathPointType.Bezier)
                {
                    return (true);
                }
            }

            return false;
        }
        /// <summary>
        /// Resets the position of the iterator to the beginning of m_pd.
        /// </summary>
        public void Rewind()
        {
            subpathPosition = markerPosition = pathTypePosition = 0;
        }
        /// <summary>
        /// Enumerates the PointS and PathTypeS stored in the System.Drawing.Drawing2D.GraphicsPathIterator and returns the number of
        /// points in th m_pd.
        /// Before you call this method, you must set pathTypes and points to arrays that have at least
        /// as many elements to store the path type and point data stored in m_pd.
        /// Get the number of points by calling Count and use that number
        /// to create arrays of at least that many elements.</summary>
        /// <param name="points">An array of PointS structures.</param>
        /// <param name="types">An array of Byte bytes.</param>
        /// <returns>The number of points in the m_pd.</returns>
        public int Enumerate(ref PointF[] points, ref byte[] types)
        {
            int res = 0;
            // If either array is null, nothing is copied and the result is 0. Each array must hold
            // at least Types.Length elements, or indexing throws.
            if (points != null && types != null)
            {
                for (; res < m_pd.Types.Length; res++)
                {
                    points[res] = m_pd.Points[res];
                    types[res] = m_pd.Types[res];
                }
            }
            return res;
        }

        /// <summary>
        /// Copies the PathPointAs and PathTypeS that are stored in the System.Drawing.Drawing2D.GraphicsPathIterator to the
        /// specified arrays (points and types) and returns the number of points.
        /// </summary>
        /// <param name="points">A Point array that receives the point data stored in m_pd.</param>
        /// <param name="types">A array of bytes that receives the path-type data stored in m_pd.</param>
        /// <param name="startIndex">The index of the path point at which copying is to begin.</param>
        /// <param name="endIndex">The index of the path point at which copying is to end.</param>
        /// <returns>An integer that specifies the number of points copied.</returns>
        public int CopyData(ref PointF[] points, ref byte[] types, int startIndex, int endIndex)
        {
            if (points == null || types == null)
            {
                return 0;
            }

            // Both ends of the range are inclusive. A range where startIndex equals endIndex
            // copies nothing and returns 0.
            if (startIndex >= m_pd.Types.Length || startIndex >= endIndex || endIndex >= m_pd.Types.Length || startIndex < 0 ||
                endIndex < 0)
            {
                return 0;
            }

            int i = startIndex;
            int start = 0;
            while (i <= endIndex)
            {
                // Writes the destination from index 0, not from startIndex. For example, the range
                // 2–4 fills points[0..2] and returns 3.
                points[start] = m_pd.Points[i];
                types[start] = m_pd.Types[i];
                i++;
                start++;
            }
            return start;
        }
        /// <summary>
        /// Releases all resources used by this System.Drawing.Drawing2D.GraphicsPathIterator.
        /// </summary>
        public void Dispose()
        {
                // After this, any member that reads the path data throws NullReferenceException.
                m_pd = null;
        }
    }
}
