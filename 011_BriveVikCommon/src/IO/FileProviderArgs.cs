using System.Threading;
using BriveVik.Common.Interfaces;
using BriveVik.Common.UIElements;

namespace BriveVik.Common.IO
{
#nullable enable
  /// <summary>
  /// Arguments of a file provider call: the external path (file, URL, cloud path), the owner
  /// window for any UI, and an optional progress operation.
  /// </summary>
  public class FileProviderArgs
  {
    private CancellationToken? m_cancellationToken;

    public FileProviderArgs(string externalPath, IWindow? parentWindow)
    {
      ExternalPath = externalPath;
      ParentWindow = parentWindow;
    }

    public string ExternalPath { get; }

    public IWindow? ParentWindow { get; }

    /// <summary>Display name of the file; a provider may change it (e.g. the name of a cloud file).</summary>
    public string? Name { get; set; }

    public IProgressOperation? Progress { get; set; }

    /// <summary>The progress operation's token unless set explicitly.</summary>
    public CancellationToken CancellationToken
    {
      get => m_cancellationToken ?? Progress?.CancellationToken ?? CancellationToken.None;
      set => m_cancellationToken = value;
    }

    /// <summary>True if ResetLocalCopy deletes the local copy.</summary>
    public bool DeleteLocalCopyAfterReset { get; set; }
  }
}
