/*
 * Rebases file names from an old document location to a new one. Each AddPath pair maps a new
 * document path to an old one, and ResolveFilename applies the pairs in turn. For each pair it
 * makes the name relative to the old base, then rebuilds it against the new base or else the old
 * one, keeping whichever candidate exists. If no pair gives a different name and the file is
 * missing, the bare file name is looked up in the Suchpfade folders. Every existence check goes
 * through FileManager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BriveVik.Common.UIElements;
using BriveVik.Common.Logging;

namespace BriveVik.Common.IO
{
#nullable enable
  public class RelativePath
  {
    /// <summary>
    /// Maps each new document path to its old one. The first pair added for a given new path wins,
    /// and later duplicates are ignored.
    /// </summary>
    private Dictionary<string, string?> m_Paths = new Dictionary<string, string?>();
    /// <summary>
    /// Folders searched in list order by FindInSearchPath; callers fill it through the Suchpfade
    /// property.
    /// </summary>
    private List<string> m_Suchpfade = new List<string>();
    private readonly IServiceProvider m_ServiceProvider;

    public RelativePath(IServiceProvider serviceProvider, string newDocumentPath, string oldDocumentPath)
    {
      m_ServiceProvider = serviceProvider;
      AddPath(newDocumentPath, oldDocumentPath);
    }

    public List<string> Suchpfade
    {
      get { return m_Suchpfade; }
    }

    public Dictionary<string, string?> Paths
    {
      get { return m_Paths; }
    }

    public void AddPath(string newPath, string? oldPath)
    {
      if (string.IsNullOrEmpty(newPath))
        return;
      if (!m_Paths.ContainsKey(newPath))
      {
        m_Paths.Add(newPath, oldPath);
      }
    }

    public bool IsRelative(string path)
    {
      // Returns true for paths that are not rooted.
      return !UrlPath.IsPathRooted(path);
    }

    public string GetRelativePathFromFullPath(string path, string newDocumentPath, string? oldDocumentPath)
    {
      // The path is made relative to oldDocumentPath.
      return GetRelativePathFromFullPath(oldDocumentPath, path);
    }

    /// <summary>
    /// Changes a full path to a relative path
    /// </summary>
    /// <param name="basePath">Basic path all paths are created relativ to</param>
    /// <param name="path">Path to create a relative path of</param>
    public static string GetRelativePathFromFullPath(string? basePath, string path)
    {
      if (!UrlPath.IsPathRooted(path))
      {
        return path;
      }

      if (string.IsNullOrEmpty(basePath))
        return path;

      // URLs are canonicalized first. The directory of path is compared with the base, and the
      // file name is added back at the end.
      basePath = UrlPath.GetAbsolute(basePath!);
      string? basePathFilename = UrlPath.GetFileName(path);
      path = UrlPath.GetDirectoryName(path)!;

      string[] dirs1 = basePath!.Split(
        new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar });
      string[] dirs2 = path.Split(
        new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar });

      string[] smaller = ((dirs1.GetUpperBound(0) > dirs2.GetUpperBound(0)
        ? dirs2
        : dirs1
        ));
      string[] larger = ((dirs1.GetUpperBound(0) > dirs2.GetUpperBound(0)
       ? dirs1
        : dirs2));

      int lastMatch = -1;
      // Leading segments are compared with ordinal case-insensitive matching. lastMatch ends as
      // the index of the last shared segment, or -1 if none is shared.
      for (int i = 0; i <= smaller.GetUpperBound(0); i++)
      {
        {
          var withBlock = smaller[i];
          if (!string.Equals(withBlock, larger[i], StringComparison.OrdinalIgnoreCase))
          {
            break;
          }
        }
        lastMatch = i;
      }

      char dirSeperatorChar = UrlPath.GetDirectorySeperatorChar(path);
      string? relPath;
      // No common first segment, such as two different drives, means there is no relative form, so
      // the absolute name is returned.
      if (lastMatch <= -1)
      {
        return UrlPath.Combine(path, basePathFilename);
      }

      // Example: base "C:\Docs\Old" and path "C:\Docs\Data\a.txt" share "C:" and "Docs", so
      // lastMatch is 1. One ".." climbs out of "Old", then "Data" is appended, giving
      // "..\Data\a.txt".
      relPath = "";
      if (dirs1.GetUpperBound(0) > lastMatch)
      {
        for (int i = lastMatch + 1; i <= dirs1.GetUpperBound(0); i++)
        {
          if (!string.IsNullOrEmpty(relPath))
          {
            relPath += dirSeperatorChar.ToString();
          }
          relPath += "..";
        }
      }
      if (dirs2.GetUpperBound(0) > lastMatch)
      {
        for (int i = lastMatch + 1; i <= dirs2.GetUpperBound(0); i++)
        {
          if (!string.IsNullOrEmpty(relPath))
          {
            relPath += dirSeperatorChar.ToString();
          }
          relPath += dirs2[i];
        }
      }

      var dirs = relPath.Split(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar });
      // A relative form of more than four segments, for example five ".." steps, is replaced by
      // the absolute name.
      if (dirs.GetUpperBound(0) > 3)
      {
        return UrlPath.Combine(path, basePathFilename);
      }
      return UrlPath.Combine(relPath, basePathFilename);
    }

    public static bool IsSubpathOf(string baseFullPath, string longFullPath)
    {
      // Case-insensitive prefix test on the whole strings.
      return longFullPath.ToLowerInvariant().StartsWith(baseFullPath.ToLowerInvariant());
    }

    /// <summary>
    /// Empty or rooted input is returned unchanged. Otherwise the name is combined with the new
    /// document path first and then with the old one, and the first that exists wins. Null means
    /// neither exists or combining threw.
    /// </summary>
    public string? GetFullPathFromRelativePath(string? RelPath, string newDocumentPath, string? oldDocumentPath)
    {
      if (string.IsNullOrEmpty(RelPath))
        return RelPath;
      if (UrlPath.IsPathRooted(RelPath))
        return RelPath;
      try
      {
        if (!string.IsNullOrEmpty(newDocumentPath))
        {
          string newpath = UrlPath.Normalize(UrlPath.Combine(newDocumentPath, RelPath));
          if (FileExists(newpath))
          {
            return newpath;
          }
        }
        if (!string.IsNullOrEmpty(oldDocumentPath))
        {
          string oldpath = UrlPath.Normalize(UrlPath.Combine(oldDocumentPath, RelPath));
          if (FileExists(oldpath))
          {
            return oldpath;
          }
        }
      }
      catch
      {
        //Ignore Exception Combine
      }
      return null;
    }

    public string FindInSearchPath(string filename)
    {
      return FindInSearchPath(filename, out var b);
    }

    /// <summary>
    /// Only the file name part is used. Each search folder is tried for the name and then for the
    /// name plus ".lnk". With no hit, bFound is false and the input comes back unchanged.
    /// </summary>
    public string FindInSearchPath(string filename, out bool bFound)
    {
      bFound = true;
      string justfilename = UrlPath.GetFileName(filename);
      foreach (var pfad in m_Suchpfade)
      {
        string path = UrlPath.Combine(pfad, justfilename);
        if (FileExists(path))
          return path;

        if (FileExists(path + ".lnk"))
          return path = path + ".lnk";
      }
      bFound = false;
      return filename;
    }

    public string ResolveFilename(string filename)
    {
      return ResolveFilename(filename, out bool b);
    }

    public string ResolveFilename(string filename, out bool bFound)
    {
      bFound = false;
      if (string.IsNullOrEmpty(filename))
      {
        return filename;
      }

      // URLs are canonicalized by GetAbsolute; local names pass through unchanged.
      filename = UrlPath.GetAbsolute(filename);
      string? path = filename;
      foreach (var kvp in m_Paths)
      {
        string? updatedpath = GetRelativePathFromFullPath(path, kvp.Key, kvp.Value);
        updatedpath = GetFullPathFromRelativePath(updatedpath, kvp.Key, kvp.Value);
        // A failed resolve restores the original name, so the next pair starts from it rather than
        // from a partial result.
        if (string.IsNullOrEmpty(updatedpath))
          path = filename;
        else
          path = UrlPath.GetAbsolute(updatedpath);
      }
      // The search path is tried only when the pairs gave no different name and the original file
      // is missing. bFound is set only by this search, so a name resolved through the pairs still
      // reports false.
      if (string.IsNullOrEmpty(path) || filename == path)
      {
        if (!FileExists(filename))
        {
          path = FindInSearchPath(UrlPath.GetNormalized(filename),out bFound);
        }
      }
      if (path == null)
        return filename;
      return path;
    }

    private bool FileExists(string filename)
    {
      // Existence is checked through FileManager, passing along the window obtained from the
      // service provider.
      var window = m_ServiceProvider.GetService<IWindow>();
      return FileManager.Instance.FileExists(new FileProviderArgs(filename, window));
    }
  }

  public static class RelativePathExtensions
  {
    /// <summary>
    /// Lists each new-to-old path pair on its own line, for tracing.
    /// </summary>
    public static string GetTrace(this RelativePath rp)
    {
      StringBuilder sb = new StringBuilder();
      sb.AppendLine("RelativePath.Paths:");
      foreach (var kvp in rp.Paths)
      {
        sb.AppendLine(kvp.Key + " -> " + kvp.Value);
      }

      return sb.ToString();
    }
  }
}
