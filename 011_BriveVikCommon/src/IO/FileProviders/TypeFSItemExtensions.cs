/*
 * Small predicates on TypeFSItem values. IsNotFile is true for Folder and for every other value
 * except File.
 */
namespace BriveVik.Common.IO.FileProviders
{
#nullable enable
  public static class TypeFSItemExtensions
  {
    public static bool IsFile(this TypeFSItem item)
    {
      return item == TypeFSItem.File;
    }

    public static bool IsFolder(this TypeFSItem item)
    {
      return item == TypeFSItem.Folder;
    }

    public static bool IsNotFile(this TypeFSItem item)
    {
      return !item.IsFile();
    }
  }
}
