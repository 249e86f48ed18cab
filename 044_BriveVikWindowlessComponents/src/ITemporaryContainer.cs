namespace BriveVik.WindowlessComponents
{
    /// <summary>
    /// Anmeldung für TemporaryContainer
    /// </summary>
    public interface ITemporaryContainer
    {
        WindowlessContainer FormerContainer { get; }
    }
}
