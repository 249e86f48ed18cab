/*
 * Immutable arguments for enumerating files: an optional parent window, which may be null, and an
 * array of filter strings, both fixed at construction.
 */
using BriveVik.Common.UIElements;

namespace BriveVik.Common.IO.FileProviders
{
#nullable enable
  public class FileEnumeratorArgs
  {
    public FileEnumeratorArgs(IWindow? parentWindow, string[] filter)
    {
      ParentWindow = parentWindow;
      Filter = filter;
    }

    public IWindow? ParentWindow { get; }
    public string[] Filter { get; }
  }
}
