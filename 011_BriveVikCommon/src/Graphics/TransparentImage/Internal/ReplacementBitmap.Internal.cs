using System;
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics.TransparentImage.Internal
{
    /// <summary>
    /// Eigenschaft zum Decoden von Bitmaps welche sich von
    /// anderen Eigenschaften im Ergebnis unterscheiden.
    /// </summary>
    internal class _ReplacementBitmap : IDisposable
    {
        public string filename;
        public TransparentImageDrawAttributesSrc tida;
        public Size outputSize;
        public int lineStyleHash;

        public IBitmap replacementBitmap;
        /// <summary>
        /// True only between BeginCreateBitmap and Dispose; a cache hit with IsCreated true can be
        /// drawn directly.
        /// </summary>
        public bool IsCreated => replacementBitmap != null;

        public override bool Equals(object obj)
        {
            // Casts without a type check, so comparing with another type throws; a null filename
            // also throws.
            _ReplacementBitmap r = (_ReplacementBitmap)obj;
            if (!filename.Equals(r.filename))
                return false;
            if (!object.Equals(tida, r.tida))
                return false;
            if (outputSize != r.outputSize)
                return false;
            if (lineStyleHash != r.lineStyleHash)
                return false;
            return true;
        }
        public override int GetHashCode()
        {
            int i = 0;
            unchecked
            {
                if (filename != null)
                    i = i ^ filename.GetHashCode();
                if (tida != null)
                    i = i ^ tida.GetHashCode();
                i ^= outputSize.Width.GetHashCode();
                i ^= outputSize.Height.GetHashCode();
                i ^= lineStyleHash;
            }
            return i;
        }

        public void Dispose()
        {
            if (replacementBitmap != null)
                replacementBitmap.Dispose();
            replacementBitmap = null;
        }
        /// <param name="rtPixOutput">zu zeichnendes Rechteck. Steht der linke und obere Rand bei x, so ist der echte Wert 
        /// min(rtPixOutput.X, int.MaxValue)</param>
        public IGraphics BeginCreateBitmap(IGraphics grfx, Rectangle rtPixOutput)
        {
            // Always 32bpp ARGB so the cleared background stays transparent when drawn over the
            // target.
            replacementBitmap = grfx.DrawingFactory.CreateBitmap(rtPixOutput.Width, rtPixOutput.Height, Drawing.Imaging.PixelFormat.Format32bppArgb);
            replacementBitmap.SetResolution(grfx.DpiX, grfx.DpiY);

            m_tmpGraphics = grfx.DrawingFactory.CreateGraphics(replacementBitmap);
            m_tmpGraphics.Clear(Color.Transparent);
            m_tmpGraphics.CopySettingsFrom(grfx);
            // Clip copied from grfx is in the target's coordinates and would cut off the bitmap,
            // so it is reset.
            m_tmpGraphics.ResetClip();
            //Zustand von m_tmpGraphics ist +0:0 (bezogen auf das kleinere grfx.
            m_tmpGraphics.TranslateTransform(-rtPixOutput.Left, -rtPixOutput.Top, Drawing.Drawing2D.MatrixOrder.Append); //Nullpunkt zeigt auf Links/Oben in rtPixOutput.
            { //Test ob TranslateTransform mit der Reihenfolge funktioniert.
                // The test matrix is not used further.
                var testMatrix = new Drawing.Drawing2D.Matrix();
                testMatrix.Translate(-rtPixOutput.Left, -rtPixOutput.Top, Drawing.Drawing2D.MatrixOrder.Append);
            }
            return m_tmpGraphics;
        }

        IGraphics m_tmpGraphics;

        /// <param name="rtPixOutput">zu zeichnendes Rechteck. Steht der linke und obere Rand bei x, so ist der echte Wert 
        /// min(rtPixOutput.X, int.MaxValue)</param> 
        public void EndCreateBitmap(IGraphics grfx, Rectangle rtPixOutput, bool drawImage)
        {
            //Es wird an der Stelle nichts zurückgesetzt.
            m_tmpGraphics.Dispose();

            if (drawImage)
                DrawBitmap(grfx, rtPixOutput);
        }


        public void DrawBitmap(IGraphics grfx, Rectangle rtPixOutput)
        {
            //Es wird an der Stelle nichts zurückgesetzt.
            if (replacementBitmap == null)
            {
                return; //There's nothing to draw.
            }

            var transOld = grfx.Transform;
            // Drawn with an identity transform because rtPixOutput is already in device pixels.
            grfx.ResetTransform();

            grfx.DrawImageUnscaled(replacementBitmap, rtPixOutput);

            // Restored without try/finally, so an exception in the draw leaves grfx with an
            // identity transform.
            grfx.Transform = transOld;
        }
    }
}
