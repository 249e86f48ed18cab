/*
 * Adds an office-formats map command that starts document export for the clicked document. The
 * constructor builds the command and attaches its handlers. Initialize registers the PowerPoint
 * and Word document formats and the Word clipboard format, then adds the command to the manager.
 * The command is visible only while at least one paper-based document export format is registered.
 * Dispose detaches the handlers that the constructor attached.
 */
using System.Diagnostics;
using BriveVik.Drawing;
using BriveVik.Common.Graphics;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Export.DocumentExport;
using BriveVik.Easymap.MSOfficeInterop.ClipboardFormat;
using BriveVik.Easymap.MSOfficeInterop.DocumentFormats;
using BriveVik.ImportExport.Export;
using BriveVik.ImportExport.Export.DocumentFormat;

namespace BriveVik.Easymap.MSOfficeInterop
{
  public class DocumentExportPlugin : IEMPlugin
  {
    private EMRegisteredCommand m_Command;
    private EMPluginManager m_Manager;

    public DocumentExportPlugin()
    {
      m_Command = new EMRegisteredCommand(EMRegisteredCommandType.Karte, Resources.OfficeFormate + "...");
      m_Command.Category = "10";
      m_Command.Ordinal = 2;
      m_Command.Click += m_Command_Click;
      m_Command.Update += m_Command_Update;
      m_Command.IconProvider = new StaticImageIconProvider(args => XamlImageCache.Instance.GetBitmap("DocumentExportImage", DocumentExportImage.Instance.GetXamlImageDefinition(), args.Size, args.BackColor));
    }

    public void Initialize(EMPluginManager manager)
    {
      Trace.TraceInformation("DocumentExportPlugin.Initialize aufgerufen.");

      PowerPointExportDocument.RegisterFormat();
      WordExportDocument.RegisterFormat();

      WordClipboardFormat.Register();

      m_Manager = manager;
      manager.RegisteredCommands.Add(m_Command);
    }


    public void UnInitialize(EMPluginManager manager)
    {
      // The handlers stay attached here, and only Dispose removes them.
      manager.RegisteredCommands.Remove(m_Command);

      m_Manager = null;
    }

    public void Dispose()
    {
      if (m_Command != null)
      {
        m_Command.Click -= m_Command_Click;
        m_Command.Update -= m_Command_Update;
      }
      m_Command = null;
    }

    private void m_Command_Update(object sender, EMRegisteredCommandArgs e)
    {
      // With an empty RegisteredDocumentExport list the command is hidden.
      m_Command.Visible = (BasePaperBasedDocumentFormat.RegisteredDocumentExport.Count > 0);
    }

    private void m_Command_Click(object sender, EMRegisteredCommandArgs e)
    {
      DocumentExportProzess.DoExport(e.Document);
    }
  }
}
