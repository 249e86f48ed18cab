/*
 * Adds a graphics export entry to the application's export commands. The command is built once in
 * the constructor, added to and removed from the plugin manager's registered commands, and on
 * click runs the graphics export for the document passed with the click.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

using BriveVik.Easymap.Controls.MapViewHelper.GraphicsExportModel;
using BriveVik.Easymap.App.Doc;

using BriveVik.WindowlessComponents;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Easymap.App.Export.Grafikexport
{
  internal class GrafikExportPlugin : IEMPlugin, IDisposable
  {
    EMRegisteredCommand m_Command;
    EMPluginManager m_Manager;

    public GrafikExportPlugin()
    {
      // The label is the localized graphic text plus an ellipsis, and the icon provider is the one
      // the graphics export document offers.
      this.m_Command = new EMRegisteredCommand(EMRegisteredCommandType.Export, Grafikexport_Resources.Grafik + "...");
      this.m_Command.Category = "10";
      this.m_Command.Ordinal = 1;
      this.m_Command.Click += new EMRegisteredCommandDelegate(this.m_Command_Click);
      this.m_Command.Update += new EMRegisteredCommandDelegate(this.m_Command_Update);
      this.m_Command.IconProvider = WindowlessComponentGraphicsExportDocument.GetStaticIconProvider();
    }

    public void Initialize(EMPluginManager manager)
    {
      this.m_Manager = manager;
      manager.RegisteredCommands.Add(this.m_Command);
    }

    public void UnInitialize(EMPluginManager manager)
    {
      manager.RegisteredCommands.Remove(this.m_Command);
      this.m_Manager = null;
    }

    private void m_Command_Update(object sender, EMRegisteredCommandArgs e)
    {
    }

    private void m_Command_Click(object sender, EMRegisteredCommandArgs e)
    {
      GrafikExportProzess.DoExport(e.Document);
    }

    /// <summary>
    /// Only unhooks the handlers and drops the command; taking it out of the manager's list is done
    /// in UnInitialize.
    /// </summary>
    public void Dispose()
    {
      if (this.m_Command != null)
      {
        this.m_Command.Click -= new EMRegisteredCommandDelegate(this.m_Command_Click);
        this.m_Command.Update -= new EMRegisteredCommandDelegate(this.m_Command_Update);
      }
      this.m_Command = null;
    }
  }
}
