/*
 * A scripting context with a switch for filename normalising and a method that normalises a given
 * text.
 */
namespace BriveVik.Data.Common.Scripting
{
    public interface IShouldContextNormalizeFilenames : IScriptingContext
    {
        bool NormalizeFilenames { get; set; }
        string NormalizeFilename(string text);
    }
}
