namespace BriveVik.Common.ImpExp
{
    /// <summary>
    /// Describes the possible purposes a defined value can be bound to.
    /// </summary>
    public interface IUsage
    {
        /// <summary>
        /// Description is display text. Singleton flags the usage as single-instance.
        /// </summary>
        string Description { get; }
        bool Singleton { get; }
    }
}
