/*
 * Path helpers that treat absolute URIs other than file and UNC URIs, such as http, as URLs, and
 * everything else as local paths. Most methods try Uri.TryCreate first. For a URL they work on Uri
 * parts with '/' separators and escaped output; otherwise they fall back to System.IO.Path.
 * RelativePath relies on these so the same code handles both kinds of names.
 */
using System;
using System.IO;
using System.Runtime.InteropServices.ComTypes;

namespace BriveVik.Common.IO
{
#nullable enable
  public static class UrlPath
  {


    public static string GetFileName(this string filename)
    {
      if (Uri.TryCreate(filename, UriKind.Absolute, out var uri))
      {
        if (!uri.IsFile && !uri.IsUnc)
          return Path.GetFileName(uri.LocalPath.TrimEnd('/'));
      }
      return Path.GetFileName(filename);
    }

    public static string GetFileNameWithoutExtension(string filename)
    {
      if (Uri.TryCreate(filename, UriKind.Absolute, out var uri))
      {
        if (!uri.IsFile && !uri.IsUnc)
          return Path.GetFileNameWithoutExtension(uri.LocalPath);
      }
      return Path.GetFileNameWithoutExtension(filename);
    }

    public static string? GetDirectoryName(this string filename)
    {
      if (Uri.TryCreate(filename, UriKind.Absolute, out var uri))
      {
        if (!uri.IsFile && !uri.IsUnc)
        {
          if (uri.LocalPath.EndsWith("/"))
          {
            var newpath = uri.GetLeftPart(UriPartial.Path).TrimEnd('/');
            uri = new Uri(newpath, UriKind.Absolute);
          }
          var relUri = new Uri(uri, new Uri(".", UriKind.Relative));
          return relUri.GetComponents(UriComponents.AbsoluteUri, UriFormat.UriEscaped);
        }
      }
      return Path.GetDirectoryName(filename);
    }

    public static string GetAbsolute(string filename)
    {
      if (Uri.TryCreate(filename, UriKind.Absolute, out var uri))
      {
        if (!uri.IsFile && !uri.IsUnc)
          return uri.GetComponents(UriComponents.AbsoluteUri, UriFormat.UriEscaped);
      }
      return filename;
    }

    public static string[] GetSegments(this string filename)
    {
      if (Uri.TryCreate(filename, UriKind.Absolute, out var uri))
      {
        if (!uri.IsFile && !uri.IsUnc)
          return uri.Segments;
      }
      // Local paths have no segment form and throw ArgumentException.
      throw new ArgumentException("Wrong path format");
    }

    public static string GetNormalized(string filename)
    {
      if (Uri.TryCreate(filename, UriKind.Absolute, out var uri))
      {
        if (!uri.IsFile && !uri.IsUnc)
          return uri.GetComponents(UriComponents.Host | UriComponents.Path | UriComponents.Port | UriComponents.Scheme, UriFormat.Unescaped);
      }
      return filename;
    }

    public static string Combine(string path, string relPath)
    {
      if (Uri.TryCreate(path, UriKind.Absolute, out var uri))
      {
        if (!uri.IsFile && !uri.IsUnc)
        {
          if (!uri.LocalPath.EndsWith("/"))
          {
            var newpath = uri.GetLeftPart(UriPartial.Path) + "/";
            uri = new Uri(newpath, UriKind.Absolute);
          }
          var newUri = new Uri(uri, relPath);
          return newUri.GetComponents(UriComponents.AbsoluteUri, UriFormat.UriEscaped);
        }
      }
      return Path.Combine(path, relPath);
    }

    public static string Combine(string path, string relPath1, string relPath2)
    {
      if (Uri.TryCreate(path, UriKind.Absolute, out var uri))
      {
        if (!uri.IsFile && !uri.IsUnc)
        {
          string relPath = relPath1;
          if (string.IsNullOrEmpty(relPath))
            relPath = relPath2;
          else if (!string.IsNullOrEmpty(relPath2))
          {
            relPath = relPath.TrimEnd('/') + "/" + relPath2;
          }

          var newUri = new Uri(uri, relPath);
          return newUri.GetComponents(UriComponents.AbsoluteUri, UriFormat.UriEscaped);
        }
      }
      return Path.Combine(path, relPath1, relPath2);
    }

    public static string Normalize(string path)
    {
      if (Uri.TryCreate(path, UriKind.Absolute, out var relUri))
      {
        if (!relUri.IsFile && !relUri.IsUnc)
          return path;
      }
      // Local paths become full paths against the current directory; URLs stay as given.
      return Path.GetFullPath(path);
    }

    public static bool IsPathRooted(string filename)
    {
      // Any string Uri can parse is decided by IsAbsoluteUri, so Path.IsPathRooted is reached only
      // when Uri cannot parse the string at all.
      if (Uri.TryCreate(filename, UriKind.RelativeOrAbsolute, out var relUri))
      {
        return relUri.IsAbsoluteUri;
      }
      return Path.IsPathRooted(filename);
    }

    public static string GetExtension(string filename)
    {
      return Path.GetExtension(filename);
    }

    public static bool IsLocal(string filename)
    {
      if (Uri.TryCreate(filename, UriKind.Absolute, out var relUri))
      {
        if (!relUri.IsFile && !relUri.IsUnc)
          return false;
      }
      return true;
    }

    public static bool IsUrl(string filename)
    {
      return !IsLocal(filename);
    }

    public static char GetDirectorySeperatorChar(string filename)
    {
      if (Uri.TryCreate(filename, UriKind.Absolute, out var relUri))
      {
        if (!relUri.IsFile && !relUri.IsUnc)
          return '/';
      }
      return Path.DirectorySeparatorChar;
    }

    public static string GetDisplay(string filename)
    {
      if (string.IsNullOrEmpty(filename))
        return string.Empty;
      // Strips the "\\?\" long-path prefix for display.
      if (filename.StartsWith(@"\\?\"))
        return filename.Substring(4);
      return filename;
    }




  }
}
