namespace BriveVik.Common.Interfaces.ControlBehaviour
{
    /// <summary>
    /// Drawing that may be broken off and resumed later: the painter asks QueryContinueDraw between
    /// steps and keeps its state for the next run in the broken paint data.
    /// </summary>
    public interface IInterruptableDraw
    {
        bool QueryContinueDraw();

        object GetBrokenPaintData();

        void SetBrokenPaintData(object value);
    }
}
