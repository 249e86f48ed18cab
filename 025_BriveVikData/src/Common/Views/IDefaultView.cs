/*
 * A view whose ViewMode can be read and set.
 */
namespace BriveVik.Data.Common.Views
{
    public interface IDefaultView : IView
    {
        ViewMode ViewMode { get; set; }
    }
}
