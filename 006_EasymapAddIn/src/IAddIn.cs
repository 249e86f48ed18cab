namespace Easymap.AddIn
{
    /// <summary>
    /// An add-in, exported to the AddInLoader with [AddIn]; the loader initializes every add-in
    /// after composition and uninitializes them when the application shuts down.
    /// </summary>
    public interface IAddIn
    {
        void Initialize();
        void UnInitialize();
    }

    /// <summary>
    /// Name and description of an export (AddInAttribute, UserDataProviderAttribute); MEF also
    /// reads them as export metadata.
    /// </summary>
    public interface IAddInDescription
    {
        string Name { get; }
        string Description { get; }
    }
}
