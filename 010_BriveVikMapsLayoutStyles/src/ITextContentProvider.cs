/*
 * Exposes a read-only text string supplied by the implementer.
 */
namespace BriveVik.Maps.Layout.Styles
{
    public interface ITextContentProvider
    {
        string Text { get; }
    }
}
