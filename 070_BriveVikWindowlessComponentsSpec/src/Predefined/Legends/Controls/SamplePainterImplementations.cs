/*
 * Supplies the two built-in sample painters that SamplePainter registers, one for transparent
 * images and one for rectangle appearances. Each gives a preferred width-to-height ratio, a fixed
 * height per font height of 1, and a draw routine.
 */
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using Drwg = BriveVik.Drawing;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.Controls
{
    internal class TransparentImageSamplePainterImplementation : ISamplePainterImplementation
    {
        /// <summary>
        /// Returns the Size's Width/Height quotient
        /// </summary>
        public float? GetPreferredWidthPerHeight(PreferredWidthPerHeightArgs e)
        {
            TransparentImage timage = e.SamplePainter.DrawableObject as TransparentImage;

            // Example: a 64 x 32 image gives 2.0, and the float casts keep the fraction.
            return (float)timage.Size.Width / (float)timage.Size.Height;
        }

        public float? GetPreferredHeightPerFontHeight(PreferredWidthPerHeightArgs e)
        {
            return 1.0f;
        }

        public void Draw(DrawSampleArgs e)
        {
            TransparentImage ti = e.Value as TransparentImage;

            // The image is drawn centred in the bounds at the sample size, which is the painter's
            // WorldSize when set, using the painter's brush and pen.
            BriveVik.Common.Graphics.TransparentImage.TransparentImageHelper.TryDrawImageWithBrush(ti, e.Graphics, e.Size, e.Bounds.GetCenter(), e.Brush, e.Pen);
        }
    }

    internal class RectElementAppearanceSamplePainterImplementation : ISamplePainterImplementation
    {
        public float? GetPreferredWidthPerHeight(PreferredWidthPerHeightArgs e)
        {
            RectElementAppearance rea = (RectElementAppearance)e.Value;
            float ratio = rea.GetPreferredWidthHeightQuotient();
            // The undefined-ratio marker becomes null, which makes LegendSampleElement use its
            // PreferredSize.Width instead.
            if (ratio != RectElementAppearanceExtensions.UndefinedRatio)
                return ratio;
            return null;
        }

        public float? GetPreferredHeightPerFontHeight(PreferredWidthPerHeightArgs e)
        {
            return 1.0f;
        }

        public void Draw(DrawSampleArgs e)
        {
            // A new editor is set up for each draw with the painter's pen and brush and no
            // margins. It then paints in device coordinates, like the type-editor route in
            // SamplePainter.Draw.
            RectElementAppearanceTypeEditor rte = new RectElementAppearanceTypeEditor();
            rte.Pen = e.Pen;
            rte.Fill = e.Brush;
            rte.ApplyMargins = false;

            Drwg.RectangleF frtBoundsTransformed = Drwg.RectangleFExtensions.TransformRect(e.Bounds, e.Graphics.Transform);

            Drwg.IGraphicsStateEx state = Drwg.GraphicsStateHelper.SaveTransform(e.Graphics);
            try
            {
                e.Graphics.ResetTransform();
                rte.PaintValue(e.Value, e.Graphics, new Drwg.Rectangle(frtBoundsTransformed));
            }
            finally
            {
                Drwg.GraphicsStateHelper.RestoreTransform(e.Graphics, state);
            }
        }
    }
}
