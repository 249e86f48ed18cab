using System.Collections.Generic;
using BriveVik.Drawing;

namespace BriveVik.Maps.Layout.Placement
{
    /// <summary>
    /// Implemented by components that are responsible for placing points.
    /// Do not use. This is in the experimental stage and may be changed
    /// without notice.
    /// </summary>
    public interface IPointPlacer
    {
        /// <summary>
        /// Keys for which a position has been stored.
        /// </summary>
        IEnumerable<object> StoredKeys { get; }
        PointF GetPosition(object key);
        void SetPosition(object key, PointF fpt);

        /// <summary>
        /// True when no positions are stored.
        /// </summary>
        bool IsEmpty { get; }
    }

    public interface IResettablePointPlacer : IPointPlacer
    {
        /// <summary>
        /// Removes the stored position for a single key.
        /// </summary>
        void ResetPosition(object key);
        void ResetAll();
    }
};
