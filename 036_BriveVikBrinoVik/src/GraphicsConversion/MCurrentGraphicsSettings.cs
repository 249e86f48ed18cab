/*
 * Captures six rendering settings from a Graphics with Init and writes them back onto a Graphics
 * with Apply, so they can be restored after drawing through MGraphicsOnDcWrapper. One lazily
 * created shared instance holds the values, so the Init call that should be restored must come
 * before its Apply. A null Graphics makes either call do nothing.
 */
using System.Drawing.Text ;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace BriveVik.BrinoVik.GraphicsConversion
{
    /// <summary>
    /// Maintains current Graphics settings so that we can re-apply it after
    /// MGraphicsOnDcWrapper.
    /// </summary>
    internal class MCurrentGraphicsSettings
    {
        static MCurrentGraphicsSettings s_instance;
        public static MCurrentGraphicsSettings Instance
        {
            get
            {
                // Created on first access. Each later caller gets the same object, so a second
                // Init overwrites the values an earlier Init captured.
                if (s_instance == null)
                {
                    s_instance = new MCurrentGraphicsSettings();
                }
                return (s_instance);
            }
        }

        public SmoothingMode CurrentSmoothingMode;
        public CompositingMode CurrentCompositingMode;
        public CompositingQuality CurrentCompositingQuality;
        public PixelOffsetMode CurrentPixelOffsetMode;
        public int CurrentTextContrast;
        public TextRenderingHint CurrentTextRenderingHint;

        public void Init(Graphics g)
        {
            if (g != null)
            {
                CurrentCompositingMode = g.CompositingMode;
                CurrentCompositingQuality = g.CompositingQuality ;
                CurrentPixelOffsetMode = g.PixelOffsetMode ;
                CurrentTextContrast = g.TextContrast ;
                CurrentTextRenderingHint = g.TextRenderingHint;
                CurrentSmoothingMode = g.SmoothingMode;
            }
        }

        /// <summary>
        /// If Apply runs before any Init, each property is set to its field's default value: the
        /// zero-valued enum member, and a text contrast of 0.
        /// </summary>
        public void Apply(Graphics g)
        {
            if (g != null)
            {
                g.CompositingMode = CurrentCompositingMode;
                g.CompositingQuality = CurrentCompositingQuality;
                g.PixelOffsetMode = CurrentPixelOffsetMode;
                g.TextContrast = CurrentTextContrast;
                g.TextRenderingHint = CurrentTextRenderingHint;
                g.SmoothingMode = CurrentSmoothingMode;
            }
        }
    }
}
