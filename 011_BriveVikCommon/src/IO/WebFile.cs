/*
 * Static helpers that open or download a resource given by URL or local name. Streams come from
 * File.OpenRead or from RequestHelper's default web client. Downloads land in a temp file
 * registered with FileCopyManager, and the caller must delete that file.
 */
using System;
using System.Linq;
using System.IO;
using BriveVik.Common.Web;

#nullable enable

namespace BriveVik.Common.IO
{
  [Obsolete("Statt WebFile den Filemanager (BriveVik.Common.IO.Filemanager) verwenden.")]
  public static class WebFile
  {

    /// <summary>
    /// also checks for local filenames
    /// </summary>
    /// <param name="urlOrFilename"></param>
    /// <returns></returns>
    public static Stream GetFile(string urlOrFilename)
    {
      if (IsUrl(ref urlOrFilename))
      {
        return GetStreamFromUrlRead(urlOrFilename);
      }
      return GetStreamFromFileRead(urlOrFilename);
    }


    public static Stream GetStreamFromFileRead(string filename)
    {
      return File.OpenRead(filename);
    }

    public static Stream GetStreamFromUrlRead(string url)
    {
      var myDownloadWebClient = RequestHelper.CreateDefaultWebClient();
      return myDownloadWebClient.OpenRead(url);
    }


    ///<summary>
    ///Returns a filename from temp, null otherwise.
    ///Caller must delete the file.
    ///</summary>
    public static string? SaveToTempFile(string url)
    {
      // Local names return null before any temp file is registered.
      if (!IsUrl(ref url))
        return null;
      string tempFilename = FileCopyManager.GenerateAndRegisterTempFile(null, false);
      var myDownloadWebClient = RequestHelper.CreateDefaultWebClient();
      myDownloadWebClient.DownloadFile(url, tempFilename);
      return tempFilename;
    }


    public static bool IsUrl(ref string urlOrFilename)
    {
      if (string.IsNullOrEmpty(urlOrFilename))
        return false;
      Uri? uri = null;
      try
      {
        uri = new Uri(urlOrFilename);
      }
      catch
      {
      }
      if (uri == null || uri.IsFile)
      {
        if (uri != null)
          urlOrFilename = uri.LocalPath;
        return false;
      }
      return true;
    }
  }
}
