/*
 * Carries one paint pass's PaintArgs and an optional partial-paint callback to drawing code that
 * can be interrupted. Drawing code polls QueryContinueDraw between steps, and the callback's
 * answer decides whether it goes on. An Interrupt answer also sets Interrupted, after which the
 * drawer may store resumable state with SetBrokenPaintData for a later pass to read back.
 */
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents.Special.Predefined
{
    internal class DrawingHints : IDrawingHints, IInterruptableDraw
    {
        public DrawingHints(PaintArgs pa, PerformPaintPartialDelegate performPaintPartialCallback, object brokenPaintData)
        {
            this.PaintArgs = pa;
            this.PerformPaintPartialCallback = performPaintPartialCallback;
            this.BrokenPaintData = brokenPaintData;
        }

        #region IDrawingHints Members

        public PaintArgs PaintArgs { get; private set; }
        public object BrokenPaintData { get; private set; }
        public PerformPaintPartialDelegate PerformPaintPartialCallback { get; set; }

        public bool Interrupted { get; private set; }

        public IGraphics Graphics => this.PaintArgs.Graphics;

        /// <summary>
        /// Only the Hires draw action yields Good quality; every other action yields Fast.
        /// </summary>
        public DrawingQualities DrawingQuality => (this.PaintArgs.DrawAction == DrawAction.Hires) ? DrawingQualities.Good : DrawingQualities.Fast;

        public object GetBrokenPaintData()
        {
            return this.BrokenPaintData;
        }

        public bool QueryContinueDraw()
        {
            // Without a callback, drawing is never stopped.
            if (this.PerformPaintPartialCallback == null)
                return true;
            PaintPartialResults ppr = this.PerformPaintPartialCallback.Invoke(this.PaintArgs);
            if (ppr == PaintPartialResults.Interrupt) this.Interrupted = true;
            // Any result other than Continue stops drawing, but only Interrupt marks the object as
            // Interrupted.
            return ppr == PaintPartialResults.Continue;
        }

        public void SetBrokenPaintData(object value)
        {
            // The assertion expects callers to store resumable data only after QueryContinueDraw
            // has reported Interrupt.
            TraceHelper.Assert(this.Interrupted, "BrokenPaintData werden gesetzt, obwohl es keine Unterbrechung gab.");
            this.BrokenPaintData = value;
        }
        #endregion
    } // class DrawingHints <= IDrawingHints
}
