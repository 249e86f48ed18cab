/*
 * Captures the drawing settings of one IGraphics into read-only fields when it is constructed, and
 * later writes a chosen subset of them onto any IGraphics. ApplyFilter bits choose which settings
 * ApplyTo writes. CopyState joins the two steps into one live copy and sets the clip separately
 * through SetClip. A captured state does not follow later changes to the graphics it was read
 * from.
 */
using System;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Text;

namespace BriveVik.Drawing.CommonSupport
{
    /// <summary>
    /// A copy of the settings of an IGraphics (clip, transform, page unit and scale, quality
    /// modes), taken from one graphics and applied to the same or another one. Unlike
    /// IGraphics.Save it works across back ends.
    /// </summary>
    public class GraphicsState
    {
        /// <summary>
        /// Bit flags, one per captured setting, that are combined to choose what ApplyTo writes.
        /// All is 0xFFF, the twelve bits from 0x1 to 0x800; for example, Transform | Clip (3)
        /// writes only those two settings.
        /// </summary>
        [Flags]
        public enum ApplyFilter
        {
            None = 0,
            Clip = 1,
            Transform = 2,
            PageUnit = 4,
            PageScale = 8,
            CompositingMode = 0x10,
            CompositingQuality = 0x20,
            InterpolationMode = 0x40,
            PixelOffsetMode = 0x80,
            RenderingOrigin = 0x100,
            SmoothingMode = 0x200,
            TextContrast = 0x400,
            TextRenderingHint = 0x800,
            All = 0xFFF
        }

        private readonly IRegion clip;
        private readonly Matrix transform;
        private readonly GraphicsUnit pageUnit;
        private readonly float pageScale;
        private readonly CompositingMode compositingMode;
        private readonly CompositingQuality compositingQuality;
        private readonly InterpolationMode interpolationMode;
        private readonly PixelOffsetMode pixelOffsetMode;
        private readonly Point renderingOrigin;
        private readonly SmoothingMode smoothingMode;
        private readonly int textContrast;
        private readonly TextRenderingHint textRenderingHint;

        /// <summary>
        /// Reads every setting once, here; because all the fields are readonly, the snapshot stays
        /// fixed from then on.
        /// </summary>
        public GraphicsState(IGraphics g)
        {
            if (g == null)
                throw new ArgumentNullException("g");
            clip = g.Clip;
            transform = g.Transform;
            pageUnit = g.PageUnit;
            pageScale = g.PageScale;
            compositingMode = g.CompositingMode;
            compositingQuality = g.CompositingQuality;
            interpolationMode = g.InterpolationMode;
            pixelOffsetMode = g.PixelOffsetMode;
            renderingOrigin = g.RenderingOrigin;
            smoothingMode = g.SmoothingMode;
            textContrast = g.TextContrast;
            textRenderingHint = g.TextRenderingHint;
        }

        /// <summary>
        /// Sets the captured values that filter selects on g.
        /// </summary>
        public void ApplyTo(IGraphics g, ApplyFilter filter = ApplyFilter.All)
        {
            if (g == null)
                throw new ArgumentNullException("g");
            // Each setting is written only when its bit is set in filter; ApplyFilter.None writes
            // nothing but still throws for a null g.
            if ((filter & ApplyFilter.PageUnit) != 0)
                g.PageUnit = pageUnit;
            if ((filter & ApplyFilter.PageScale) != 0)
                g.PageScale = pageScale;
            // A null captured transform is skipped, not written, so the target keeps its own
            // transform; the clip below follows the same rule.
            if ((filter & ApplyFilter.Transform) != 0 && transform != null)
                g.Transform = transform;
            if ((filter & ApplyFilter.CompositingMode) != 0)
                g.CompositingMode = compositingMode;
            if ((filter & ApplyFilter.CompositingQuality) != 0)
                g.CompositingQuality = compositingQuality;
            if ((filter & ApplyFilter.InterpolationMode) != 0)
                g.InterpolationMode = interpolationMode;
            if ((filter & ApplyFilter.PixelOffsetMode) != 0)
                g.PixelOffsetMode = pixelOffsetMode;
            if ((filter & ApplyFilter.RenderingOrigin) != 0)
                g.RenderingOrigin = renderingOrigin;
            if ((filter & ApplyFilter.SmoothingMode) != 0)
                g.SmoothingMode = smoothingMode;
            if ((filter & ApplyFilter.TextContrast) != 0)
                g.TextContrast = textContrast;
            if ((filter & ApplyFilter.TextRenderingHint) != 0)
                g.TextRenderingHint = textRenderingHint;
            if ((filter & ApplyFilter.Clip) != 0 && clip != null)
                g.Clip = clip;
        }

        /// <summary>
        /// Copies all settings of source to target; the clip is taken over with
        /// IGraphics.SetClip(source), so it also works between back ends.
        /// </summary>
        public static void CopyState(IGraphics target, IGraphics source)
        {
            if (target == null)
                throw new ArgumentNullException("target");
            if (source == null)
                throw new ArgumentNullException("source");
            // The clip bit is masked out so that only SetClip on the next line sets the target's
            // clip, after every other setting is already in place.
            new GraphicsState(source).ApplyTo(target, ApplyFilter.All & ~ApplyFilter.Clip);
            target.SetClip(source);
        }
    }
}
