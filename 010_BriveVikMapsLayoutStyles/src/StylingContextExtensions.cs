using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using System;

namespace BriveVik.Maps.Layout.Styles
{
    /// <summary>
    /// Eine statische Klasse, die dem Entwickler dabei hilft, einfacher mit dem <see cref="IStylingContext"/> zu arbeiten.
    /// </summary>
    public static class StylingContextExtensions
    {
        /// <summary>
        /// Erzeugt einen Dummy-<see cref="IStylingContext"/>, der sich als drucker-unabhängig verhält, aber auch gar keine nützlichen Informationen bereitstellt.
        /// </summary>
        /// <returns>Der Dummy-<see cref="IStylingContext"/></returns>
        public static IStylingContext CreateDummyContext()
        {
            // Both callbacks return constants, so this context never depends on an output device.
            return new StyleSizeConversion.DefaultStylingContext(() => 1e-7f, () => 0);
        }

        public static IStylingContext CreateForScaledOutput(this IStylingContext defaultStylingContext, float scaleFactor)
        {
            return new StyleSizeConversion.ScaledOutputStylingContext(defaultStylingContext, scaleFactor);
        }
        
        public static IStylingContext CreateForScaledOutput(this IStylingContext defaultStylingContext, Matrix appliedGraphicsTransform)
        {
            // The average scale of the transform is inverted. For example, an average scale of 2
            // gives a factor of 0.5, and a zero scale gives infinity.
            float fak = appliedGraphicsTransform.GetScaleAvg();
            return new StyleSizeConversion.ScaledOutputStylingContext(defaultStylingContext, 1 / fak);
        }

        public static SizeF MeasureString(this IStylingContext context, IGraphics g, string text, Font font, Units unit)
        {
            // The font is re-created at the converted output size in world units, measured on g,
            // and then disposed.
            using (var fontGdi = font.GetWithNewSize(context.ToOutputSize(font.Size, unit), GraphicsUnit.World))
            {
                return g.MeasureString(text, fontGdi);
            }
        }
    }
}
