using OTS = System.Drawing.Drawing2D;

using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Drawing.Winforms
{
    /// <summary>
    /// Represents the internal data of a graphics container.
    /// </summary>
    internal class WFGraphicsState : GraphicsState
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicsState"/> class.
        /// </summary>
        public WFGraphicsState(OTS.GraphicsState gs)
            : base(gs)
        {
        }

        /// <summary>
        /// Returns the wrapped <see cref="OTS.GraphicsState"/> instance.
        /// </summary>
        ///<returns>A reference to the wrapped <see cref="OTS.GraphicsState"/> instance.</returns>
        public OTS.GraphicsState ToGDI()
        {
            // InternalData holds the object passed to the constructor, so the cast only works for
            // states created from an OTS.GraphicsState.
            return (OTS.GraphicsState)this.InternalData;
        }
    }
}
