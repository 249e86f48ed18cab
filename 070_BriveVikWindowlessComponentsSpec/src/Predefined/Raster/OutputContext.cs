/*
 * Bundles a draw action with its target graphics: the PaintArgs constructor copies both from one
 * paint call, while the empty constructor leaves them at their defaults.
 */
using BriveVik.Drawing;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster
{
    public class OutputContext
    {
        public DrawAction DrawAction;
        public IGraphics DstGraphics;

        public OutputContext()
        {
        }
        public OutputContext(PaintArgs e)
        {
            this.DrawAction = e.DrawAction;
            this.DstGraphics = e.Graphics;
        }
    } // class OutputContext
}
