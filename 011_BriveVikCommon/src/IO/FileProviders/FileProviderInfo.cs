/*
 * Cached state for one provider file: its local and original names, existence and writeability
 * flags, ETag, last error and two timestamps. SetExists and SetIsLocalCopyValid record the current
 * UTC time, and the Check methods treat those values as fresh for one minute.
 */
using System;

namespace BriveVik.Common.IO.FileProviders
{
#nullable enable
  public class FileProviderInfo
  {
    public string? OriginalFilename { get; set; }
    public string? LocalFilename { get; set; }
    public bool IsLocalCopy { get; set; }
    public bool IsLocalCopyValid { get; set; }
    public bool? Exists { get; set; }
    public bool? IsFileWriteable { get; set; }
    public Exception? Exception { get; set; }
    public string? ETag { get; set; }
    public DateTime? LastDownload { get; set; }
    public DateTime? LastExists { get; set; }

    public bool CheckExistsValid()
    {
      if (!Exists.HasValue)
        return false;
      // A null LastExists makes this lifted comparison false, so a value assigned to Exists
      // directly, without SetExists, never counts as valid.
      return LastExists >= DateTime.UtcNow.AddMinutes(-1);
    }

    public bool CheckIsLocalCopyValid()
    {
      if (!IsLocalCopyValid)
        return false;
      // The same one-minute window applies here: a copy downloaded 61 seconds ago fails this check
      // and has to be fetched again.
      return LastDownload >= DateTime.UtcNow.AddMinutes(-1);
    }

    public void SetExists(bool value)
    {
      Exists = value;
      LastExists = DateTime.UtcNow;
    }

    public void SetIsLocalCopyValid(bool value)
    {
      IsLocalCopyValid = value;
      LastDownload = DateTime.UtcNow;
    }
  }
}
