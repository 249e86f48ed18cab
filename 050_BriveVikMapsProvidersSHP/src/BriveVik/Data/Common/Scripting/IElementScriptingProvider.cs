namespace BriveVik.Data.Common.Scripting
{
    /// <summary>
    /// A layer that hands out scripting contexts for its single elements (the element is named
    /// by its key); each context is created anew when the provider is asked for one.
    /// </summary>
    public interface IElementScriptingProvider
    {
        IScriptingContextProvider GetElementScriptingContextProvider(object key);
    }
}
