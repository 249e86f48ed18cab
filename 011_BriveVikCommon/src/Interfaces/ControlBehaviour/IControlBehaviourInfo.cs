/*
 * Provides a fixed drawing-hints object that wraps a graphics surface, and an attribute that marks
 * graphic types whose placement may not be changed.
 */
using System;
namespace BriveVik.Common.Interfaces.ControlBehaviour
{
    public class DefaultDrawingHints : IDrawingHints
    {
        public DefaultDrawingHints(BriveVik.Drawing.IGraphics graphics)
        {
            this.Graphics = graphics;
        }
        #region IDrawingHints Members
        public BriveVik.Drawing.IGraphics Graphics
        {
            get;
            internal set;
        }
        public DrawingQualities DrawingQuality
        {
            // Always reports high quality, whatever the graphics.
            get { return DrawingQualities.High; }
        }
        #endregion
    }

    /// <summary>
    /// Verhindert das Verschieben bzw. das ändern der Größe bei Graphischen Objekten.
    /// </summary>
    public class ForbiddenMoveAttribute : System.Attribute
    {
        /// <summary>
        /// Null throws; a type not matching IPlaceable per MatchType is refused; otherwise it is
        /// allowed unless the attribute is declared on the type itself, since inherited attributes
        /// are ignored.
        /// </summary>
        public static bool AllowChangePlacement(Type t)
        {
            if (t == null)
            {
                throw new System.ArgumentNullException("t");
            }
            if (!Common.ComponentModel.LTComponentHelper.MatchType(t, typeof(IPlaceable)))
            {
                return false;
            }
            return !t.IsDefined(typeof(ForbiddenMoveAttribute), false);
        }
        public static bool AllowChangePlacement(object obj)
        {
            // Null fails the is-test too, so it is refused like any non-IPlaceable object.
            if (!(obj is IPlaceable))
            {
                return false;
            }
            return obj != null && !obj.GetType().IsDefined(typeof(ForbiddenMoveAttribute), false);
        }

    }
}
