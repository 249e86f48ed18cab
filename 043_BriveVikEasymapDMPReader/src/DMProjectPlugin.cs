/*
 * Registers a default ".dmp" open-file format with the host only when its major version is below
 * 10, and hands each open request to a new DMPProjectReader.
 */
using System;
using System.Collections.Generic;
using BriveVik.Easymap.App;
using BriveVik.Easymap.DMPReader.Properties;

namespace BriveVik.Easymap.DMPReader {
  public class DMProjectPlugin : IEMPlugin, IDisposable {
    private FileFormatInfo m_FormatInfo;

    public DMProjectPlugin() {
      m_FormatInfo = new FileFormatInfo(Resources.DmpFilefilter, "*.dmp", ".dmp", new
        FileFormatHandler(OpenFileHandler));
      m_FormatInfo.IsDefaultFileFormat = true;
    }

    public void OpenFileHandler(object sender, FileFormatArgs e) {
      // A fresh reader per call means no reader state carries over between opened files.
      var reader = new DMPProjectReader();
      reader.OpenFileHandler(sender, e);
    }

    public void Initialize(EMPluginManager manager) {
      if (EMApplication.AppVersion.Major < 10) {
        manager.Application.OpenFileFormats.Add(m_FormatInfo);
      }
    }

    public void UnInitialize(EMPluginManager manager) {
      // Uses the same version test as Initialize, so removal happens only where the format was
      // added.
      if (EMApplication.AppVersion.Major < 10) {
        manager.Application.OpenFileFormats.Remove(m_FormatInfo);
      }
    }

    public void Dispose() {
      m_FormatInfo = null;
    }

  }

}
