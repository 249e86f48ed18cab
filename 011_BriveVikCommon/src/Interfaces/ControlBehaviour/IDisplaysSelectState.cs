namespace BriveVik.Common.Interfaces.ControlBehaviour {
    /// <summary>
    /// Marks an element that shows its selection state itself (in its own drawing), so the
    /// host draws no selection frame of its own for it.
    /// </summary>
    public interface IDisplaysSelectState {
    }
}
