/*
 * FileStream over a fresh temp file name registered with FileCopyManager. The closed flag
 * coordinates cleanup. Close sets it before the base close, so the Dispose(bool) that this
 * triggers skips deletion, and Close deletes the file once the handle is released. When
 * Dispose(bool) runs without a prior Close, it does the deletion itself.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using BriveVik.Common.Logging;

namespace BriveVik.Common.IO
{
#nullable enable
  /// <summary>
  /// File stream over a registered temp file that deletes the file when closed or disposed, if
  /// AutoDelete is set.
  /// </summary>
  public class TempFileStream : FileStream
  {
    bool closed = false;
    protected TempFileStream(string filename, FileMode fileMode, FileAccess fileAccess, bool autoDelete) : base(filename, fileMode, fileAccess)
    {
      AutoDelete = autoDelete;
      Filename = filename;
      Trace.TraceInformation("TempFileStream: '{0}'", filename);
    }

    public static TempFileStream Create(bool autoDelete)
    {
      string tempFilename = FileCopyManager.GenerateAndRegisterTempFile(null, false);
      // CreateNew throws if a file with the registered name already exists, instead of opening it.
      return new TempFileStream(tempFilename, FileMode.CreateNew, FileAccess.ReadWrite, autoDelete);
    }

    public string? Filename
    {
      get;
      protected set;
    }

    public bool AutoDelete
    {
      get;
      set;
    }

    protected void DeleteFile()
    {
      try
      {
        File.Delete(Filename!);
      }
      catch (Exception ex)
      {
        TraceHelper.TraceError(string.Format("Error deleting temp file '{0}'", Filename), ex, true);
      }
    }

    public override void Close()
    {
      closed = true;
      // The handle must be released by the base close before the file can be deleted.
      base.Close();
      if (AutoDelete)
        DeleteFile();
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      // Deletion runs only with AutoDelete. Errors are only traced.
      if (!closed)
      {
        closed = true;
        if (AutoDelete)
          DeleteFile();
      }
    }
  }
}
