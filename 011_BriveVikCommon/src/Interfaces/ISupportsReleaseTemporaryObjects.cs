namespace BriveVik.Common.Interfaces
{
    /// <summary>
    /// Free temporary resources if it's possible
    /// </summary>
    public interface ISupportsReleaseTemporaryObjects
    {
        /// <summary>
        /// Checks for temporary objects that can be freed and releases them.
        /// </summary>
        void CheckReleaseTemporaryObjects();
    }
}
