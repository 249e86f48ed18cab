/*
 * Lets a long drawing pass stop and later resume at the object where it stopped. Init reads resume
 * data from the host's IInterruptableDraw, and QueryContinue, called per object, skips objects
 * until the resume index is reached. It asks the host every 1000 calls whether to go on and
 * records the index where it was told to stop, which Rework hands back to the host for the next
 * pass.
 */
using BriveVik.Common.Interfaces.ControlBehaviour;

namespace BriveVik.Maps.Providers.MELRANIA.Styles.PartialPaint
    {
    /// <summary>
    /// Unterstützt das partielle (unterbrechbare) Zeichnen.
    /// </summary>
    public class PartialPaintSupport
        {
        public enum DrawStates { Default, Interrupted, Continued };

        public PartialPaintSupport()
            { 
            }

        public PartialPaintSupport(DrawArgs dh)
            {
            Init(dh);
            }

        public void Init(DrawArgs dh)
            {
            InterruptableDraw = dh as IInterruptableDraw;

            if (InterruptableDraw == null)
                return;

            // A uint here is a break index stored earlier through SetBrokenPaintData; any other
            // data leaves the state at Default.
            object data = InterruptableDraw.GetBrokenPaintData();
            if (data is uint)
                {
                nFirstFeatureIndex = (uint)data;
                DrawState = DrawStates.Continued;
                }
            }

        public bool IsInterrupted
            {
            get { return InterruptableDraw != null && nBreakAt != uint.MaxValue; }
            }

        public void Rework()
            {
            if (!IsInterrupted)
                return;

            InterruptableDraw.SetBrokenPaintData(nBreakAt);
            }

        private IInterruptableDraw InterruptableDraw { get; set; }

        public DrawStates DrawState { get; private set; }

        private int queryContinueCount = 0;
        private uint nFirstFeatureIndex = 0;

        private int queryContinueInterval = 1000;

        /// <summary>
        /// Without a host every object is drawn, and after a stop every later call returns false.
        /// In Continued state, calls return false until objectIndex equals the saved index. The
        /// counter is post-incremented, so the host is asked on calls 1, 1001, 2001 and so on. If
        /// it refuses at index 57, nBreakAt becomes 57 and object 57 is not drawn, so the next pass
        /// resumes with it.
        /// </summary>
        public bool QueryContinue(uint objectIndex)
            {
            if (InterruptableDraw == null)
                return true;

            if (DrawState == DrawStates.Interrupted)
                return false;

            if (DrawState == DrawStates.Continued)
                {
                if (objectIndex != nFirstFeatureIndex)
                    return false;

                DrawState = DrawStates.Default;
                }

            if (queryContinueCount++ % queryContinueInterval != 0)
                return true;

            bool cont = InterruptableDraw.QueryContinueDraw();

            if (!cont && nBreakAt == uint.MaxValue)
                {
                nBreakAt = objectIndex;
                DrawState = DrawStates.Interrupted;
                }

            return cont;
            }

        /// <summary>
        /// uint.MaxValue means no break has been recorded; IsInterrupted tests against it.
        /// </summary>
        private uint nBreakAt = uint.MaxValue;
        }
    }
