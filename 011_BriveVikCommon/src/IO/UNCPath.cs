/*
 * Rewrites a UNC path to a mapped drive letter by scanning the user's network registry subkeys and
 * comparing their RemotePath values. Any other input is returned unchanged.
 */
using System;

namespace BriveVik.Common.IO
{
  public static class UNCPath
  {
    public static string? UNCPathToMappedDrive(string? path)
    {
      if (string.IsNullOrEmpty(path))
        return path;
      if (!path.StartsWith(@"\\"))
        return path;
      var newPath = path.ToUpperInvariant();
      var reg = new Registry.Registry(Registry.Registry.CurrentUserPath);
      foreach (var name in reg.EnumSubkeysUser(@"network"))
      {
        try
        {
          var ipath = reg.ReadValueUser(@"network\" + name, "RemotePath", "").ToString()!.ToUpperInvariant();
          // The match must end at a folder boundary. With RemotePath "\\SRV\SHARE",
          // "\\srv\share\a" becomes "Z:\a" for a key named z, but "\\srv\shared" does not match.
          // The remainder keeps its original case.
          if (newPath.StartsWith(ipath) && (newPath.Length == ipath.Length || newPath[ipath.Length] == '\\' || ipath.EndsWith(@"\")))
          {
            return name.ToUpperInvariant() + ":" + path.Substring(ipath.Length);
          }
        }
        catch { }
      }
      return path;
    }
  }
}
