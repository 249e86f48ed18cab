/*
 * Hands out an editor for calculated columns, typed only as object.
 */
namespace BriveVik.Data.CalculatedColumns
{
    public interface ICalculatedColumnEditor_old
    {
        object GetCalculatedColumnEditor();
    }
}
