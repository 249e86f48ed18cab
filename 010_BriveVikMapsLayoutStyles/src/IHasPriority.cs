namespace BriveVik.Maps.Layout.Styles
{
    /// <summary>
    /// Implemented by style types that may provide a priority.
    /// </summary>
    public interface IHasPriority
    {
        bool SupportsPriority();
        /// <summary>
        /// Only meaningful when SupportsPriority returns true.
        /// </summary>
        Priority GetPriority();
    }
}
