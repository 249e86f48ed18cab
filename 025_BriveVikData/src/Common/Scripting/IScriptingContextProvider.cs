/*
 * Binds and returns a scripting context, and takes a context back to unbind it; the two calls form
 * a pair.
 */
namespace BriveVik.Data.Common.Scripting
{
    public interface IScriptingContextProvider
    {
        IScriptingContext BindScriptingContext();
        void UnbindScriptingContext(IScriptingContext scriptingContext);
    }
}
