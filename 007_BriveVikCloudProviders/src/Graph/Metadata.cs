/*
 * Immutable set of optional created, last-access and last-modified timestamps with value equality
 * and a matching hash. Public callers can set only the last-access time; the full constructor is
 * internal to the assembly.
 */
#nullable enable

using BriveVik.Common.IO.FileProviders;
using System;

namespace BriveVik.Cloud.Providers.Graph
{
  public readonly struct Metadata : IFileInfoMetadata
  {
    public static readonly Metadata Empty = new Metadata(null, null, null);

    internal Metadata(DateTimeOffset? created, DateTimeOffset? lastAccess, DateTimeOffset? lastModified)
    {
      Created = created;
      LastAccess = lastAccess;
      LastModified = lastModified;
    }

    public Metadata(DateTimeOffset? lastAccess)
    {
      Created = null;
      LastAccess = lastAccess;
      LastModified = null;
    }

    public DateTimeOffset? Created { get; }
    public DateTimeOffset? LastAccess { get; }
    public DateTimeOffset? LastModified { get; }

    public bool Equals(Metadata other)
    {
      // Nullable equality treats two missing timestamps as equal, and a missing one as different
      // from any present one. As a result, Empty equals only other all-null instances.
      return Created.Equals(other.Created) && LastAccess.Equals(other.LastAccess) && LastModified.Equals(other.LastModified);
    }

    public override bool Equals(object? obj)
    {
      if (obj is Metadata)
      {
        var metadata = (Metadata)obj;
        return Equals(metadata);
      }

      return false;
    }

    public override int GetHashCode()
    {
      unchecked
      {
        var hashCode = Created.GetHashCode();
        hashCode = (hashCode * 397) ^ LastAccess.GetHashCode();
        hashCode = (hashCode * 397) ^ LastModified.GetHashCode();
        return hashCode;
      }
    }
  }
}
