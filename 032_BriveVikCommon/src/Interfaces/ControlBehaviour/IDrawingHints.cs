using BriveVik.Drawing;

namespace BriveVik.Common.Interfaces.ControlBehaviour
{

    /// <summary>
    /// Eine Klasse, bei der das Zeichnen nicht unterbrochen werden kann.
    /// </summary>
    public class NonInterruptableDraw : IInterruptableDraw
    {
        public object BrokenPaintData { get; private set; }

        public object GetBrokenPaintData()
        {
            return BrokenPaintData;
        }

        public bool QueryContinueDraw()
        {
            return true;
        }

        public void SetBrokenPaintData(object value)
        {
            BrokenPaintData = value;
        }
    }
}
