/*
 * Bundles a value with the surface and rectangle an editor paints it into. The constructor fills
 * four read-only properties once, and nothing can change them afterwards.
 */
using System;
using System.ComponentModel;

namespace BriveVik.Drawing.Design
{
    /// <summary>
    /// Arguments of LTTypeEditor.PaintValue; mirrors System.Drawing.Design.PaintValueEventArgs.
    /// </summary>
    public class PaintValueEventArgs : EventArgs
    {
        public PaintValueEventArgs(ITypeDescriptorContext context, object value, IGraphics graphics, Rectangle bounds)
        {
            // Only graphics is checked; context and value may be null, as the short PaintValue
            // overload passes a null context.
            if (graphics == null)
                throw new ArgumentNullException("graphics");
            Context = context;
            Value = value;
            Graphics = graphics;
            Bounds = bounds;
        }

        public ITypeDescriptorContext Context { get; private set; }

        public object Value { get; private set; }

        public IGraphics Graphics { get; private set; }

        public Rectangle Bounds { get; private set; }
    }
}
