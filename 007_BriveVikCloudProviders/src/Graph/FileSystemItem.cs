/*
 * Immutable value describing one file-system entry by path, kind, timestamps and display name,
 * with value equality over path, name, type and metadata. Empty is a blank instance with an empty
 * path and all-null metadata.
 */
#nullable enable

using System;
using System.Diagnostics.CodeAnalysis;
using BriveVik.Common.IO;
using BriveVik.Common.IO.FileProviders;

namespace BriveVik.Cloud.Providers.Graph
{
  internal readonly struct FileSystemItem : IFileInfo
  {
    public static readonly FileSystemItem Empty = new FileSystemItem("", TypeFSItem.Other, BriveVik.Cloud.Providers.Graph.Metadata.Empty);

    public FileSystemItem(string webDav, TypeFSItem type, IFileInfoMetadata metadata, string? prettyName = null, string? group = null)
    {
      Path = webDav;
      Type = type;
      Metadata = metadata;
      // When no pretty name is given, the name falls back to the last segment of the path as
      // computed by UrlPath.GetFileName, so passing null yields a derived name rather than null.
      Name = prettyName ?? UrlPath.GetFileName(webDav);
      Group = group;
    }

    public string Path { get; }
    public TypeFSItem Type { get; }
    public IFileInfoMetadata Metadata { get; }
    public string? Name { get; }
    public string? Group { get; }

    /// <summary>
    /// Group takes no part in equality. Metadata counts as equal when both sides are null, or when
    /// this side's Equals accepts the other.
    /// </summary>
    public bool Equals(FileSystemItem other)
    {
      var q = Metadata is null;
      return Path == other.Path
                      && Name == other.Name
                      && Type == other.Type
                      && (
                          q && other.Metadata is null
                          || !q && Metadata.Equals(other.Metadata));
    }

    public override bool Equals(object? obj)
    {
      if (obj is FileSystemItem)
      {
        var fsItem = (FileSystemItem)obj;
        return Equals(fsItem);
      }
      return false;
    }

    public override int GetHashCode()
    {
      unchecked
      {
        var hashCode = Path != null ? Path.GetHashCode() : 0;
        hashCode = (hashCode * 397) ^ (int)Type;
        hashCode = (Metadata != null) ? (hashCode * 397) ^ Metadata.GetHashCode() : hashCode;
        hashCode = Name != null ? (hashCode * 397) ^ Name.GetHashCode() : 0;
        return hashCode;
      }
    }
  }
}
