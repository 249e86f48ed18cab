using System.IO;
using BriveVik.Common.IO;

namespace BriveVik.Data.Providers
{
  /// <summary>
  /// Placeholder for IFileRedirection until a provider finds the real redirection service: it
  /// offers no other file, so a missing file stays missing.
  /// </summary>
  public class NullFileRedirection : IFileRedirection
  {
    public bool FoundFileOrRedirected(ref string filename, string defaultExtension, string filter)
    {
      return !string.IsNullOrEmpty(filename) && File.Exists(filename);
    }

    public void ResetFileStatus(string filename)
    {
    }
  }
}
