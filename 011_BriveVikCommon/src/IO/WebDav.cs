/*
 * Windows helpers for WebDAV: a marker test on file names, and a P/Invoke into netapi32 that maps
 * an HTTP URL to its UNC form.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace BriveVik.Common.IO
{
  public static class WebDav
  {
    [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
    private static extern int DavGetUNCFromHTTPPath([In] string httpPath, [Out] System.Text.StringBuilder UNCPath, [In, Out] ref int size); //in winnetwk.h


    public static bool IsWebDavPath(string? filename)
    {
      if (string.IsNullOrEmpty(filename))
        return false;
      // Case-insensitive substring test, so the marker anywhere in the name counts.
      return filename.ToLower().Contains("davwwwroot");
    }


    public static string? GetUNCFromHTTTPPath(string httpPath)
    {
      int max_path = 1024;
      StringBuilder sb = new StringBuilder(max_path);

      try
      {
        // The buffer holds 1024 characters, and its size is passed by reference. A nonzero return,
        // or an exception such as a missing DLL, gives null.
        int nRet = DavGetUNCFromHTTPPath(httpPath, sb, ref max_path);
        if (nRet == 0)
        {
          string unc = sb.ToString();
          return unc;
        }
      }
      catch
      {
        return null;
      }
      return null;
    }

  }
}
