/*
 * Pairs a check with a getter that returns an untyped calculated-column editor.
 */
namespace BriveVik.Data.Common.Columns.Editor
{
    public interface ICalculatedColumnEditor
    {
        bool CanGetCalculatedColumnEditor();
        object GetCalculatedColumnEditor();
    }
}
