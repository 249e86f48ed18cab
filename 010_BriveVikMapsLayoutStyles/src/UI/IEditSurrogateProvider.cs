/*
 * Returns an edit surrogate object built from the given EditSurrogateArgs.
 */
namespace BriveVik.Maps.Layout.Styles.UI
{
    public interface IEditSurrogateProvider
    {
        object GetEditSurrogate(EditSurrogateArgs editSurrogateArgs);
    }
}
