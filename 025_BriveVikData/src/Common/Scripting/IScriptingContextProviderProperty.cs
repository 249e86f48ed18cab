/*
 * Gives an object a settable scripting context provider.
 */
namespace BriveVik.Data.Common.Scripting
{
    public interface IScriptingContextProviderProperty
    {
        IScriptingContextProvider ScriptingContextProvider { get; set; }
    }
}
