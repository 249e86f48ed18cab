/*
 * Gives an object a settable view.
 */
namespace BriveVik.Data.Common.Views
{
    public interface IViewProperty
    {
        IView View { get; set; }
    }
}
