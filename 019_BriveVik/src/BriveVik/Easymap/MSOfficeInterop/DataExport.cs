/*
 * Registers two map commands, one for data export and one for report production, and an
 * "exportdata" command-line handler. An interactive export loads DataExportSettings from the
 * registry, runs CommandExportData against the document's form through DoExport, and saves the
 * settings back. The report command reaches data export through a static delegate set to
 * DoExportReportDataEM102, which adjusts the stored settings and reuses DoExport. The command-line
 * path chooses a text or Excel provider from the file extension, looks up one data source by
 * caption and runs the export without a form. UnInitialize undoes the registrations from
 * Initialize, including clearing the static delegate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Common.UIElements;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.MSOfficeInterop.DataExport;
using BriveVik.Data.Providers.Export;
using BriveVik.ImportExport.Export;
using System.Linq;
using BriveVik.Drawing;
namespace BriveVik.Easymap.MSOfficeInterop
{
  internal class DataExportCommandLineHandler : CommandLineHandlerItem
  {
    /// <summary>
    /// The handler takes two or three semicolon-separated parameters: target file, element name and
    /// an optional document name.
    /// </summary>
    public override String CommandLineHelp { get; set; } = "exportdata \"filename;Tablename|Viewname;[DocumentName]\"";
    public override void Invoke(Object sender, EMCommandLineHandlerArgs e)
    {
      e.CheckParams(2, 3, "exportdata");
      String filename = e.GetParam(0);
      // The element and document names are trimmed but the filename is not, so spaces around the
      // filename stay in the path.
      String elementName = e.GetParam(1)?.Trim();
      String documentname = e.GetParam(2)?.Trim();
      EMDocument _Doc = e.FindDoc(documentname);
      // A missing document, an empty filename and an empty element name all raise the same
      // argument-less ArgumentNullException.
      if (_Doc == null || String.IsNullOrEmpty(filename) || String.IsNullOrEmpty(elementName))
        throw new ArgumentNullException();

      // A relative name is resolved against the process working directory, so the Folder values
      // below receive an absolute directory.
      if (!Path.IsPathRooted(filename)) filename = Path.GetFullPath(filename);

      String extension = Path.GetExtension(filename);
      if (String.IsNullOrEmpty(extension)) throw new ArgumentException("Unknown file extension");

      IDataExportProvider exportProvider = null;

      // The extension is lower-cased first, so "Out.CSV" picks the text provider, while ".xlsm" or
      // any other extension throws.
      switch (extension.ToLowerInvariant())
      {
        case ".txt":
        case ".csv":
          EMTextDataExport td = new EMTextDataExport(_Doc);
          td.Folder = Path.GetDirectoryName(filename);
          td.Filename = Path.GetFileName(filename);
          exportProvider = td;
          break;
        case ".xls":
        case ".xlsx":
          EMExcelDataExport xld = new EMExcelDataExport(_Doc);
          xld.Folder = Path.GetDirectoryName(filename);
          xld.Filename = Path.GetFileName(filename);
          xld.AddOverview = false;
          xld.ApplyAutoFilter = false;
          exportProvider = xld;
          break;
        default:
          throw new ArgumentException("Unknown file extension");
      }

      // Lookup is an exact, case-sensitive match on Caption, and with duplicate captions the first
      // data source wins.
      ILTComponent dataSource = _Doc.DataSources.Where(_ds => _ds.Caption == elementName).FirstOrDefault();
      if (dataSource == null)
        throw new ArgumentException($"Data Source {elementName} not found");

      List<ILTComponent> ds = new List<ILTComponent>();
      ds.Add(dataSource);

      CommandExportData exportData = new CommandExportData();
      exportData.Document = _Doc;
      exportData.Settings = new DataExportSettings() { DataSources = ds, Filename = filename, Provider = exportProvider };
      // No form is passed here, unlike DoExport, and the returned task is checked with
      // AssertCompleted before Invoke returns.
      exportData.ExecuteAsync().AssertCompleted();
    }
  }
}
namespace BriveVik.Easymap.MSOfficeInterop
{
  public class DataExportPlugin : IEMPlugin
  {
    private EMRegisteredCommand _Command;
    private EMRegisteredCommand _CommandReportProduzieren;
    /// <summary>
    /// UnInitialize removes the commands through this stored manager, not through its own argument.
    /// </summary>
    private EMPluginManager _Manager;

    public void Initialize(EMPluginManager manager)
    {
      _Manager = manager;

      _Command = new EMRegisteredCommand(EMRegisteredCommandType.Karte, Resources.ExportData);
      // Both commands use category "20" and are told apart by ordinals 1 and 2.
      _Command.Category = "20";
      _Command.Ordinal = 1;
      _Command.IconProvider = new StaticImageIconProvider(args => XamlImageCache.Instance.GetBitmap("datenexport", Resources.datenexport, args.Size, args.BackColor));
      _Command.Click += m_Command_Click;
      _Command.Update += _Command_Update;

      manager.RegisteredCommands.Add(_Command);

      _CommandReportProduzieren = new EMRegisteredCommand(EMRegisteredCommandType.Karte, BriveVik.Easymap.App.Reporting.Commands.CommandReportProduzieren.SolidCaption + "...");
      _CommandReportProduzieren.Category = "20";
      _CommandReportProduzieren.Ordinal = 2;

      // A throwaway report command is created only to borrow its icon provider and is disposed
      // right after.
      using (BriveVik.Easymap.App.Reporting.Commands.CommandReportProduzieren cmd = new BriveVik.Easymap.App.Reporting.Commands.CommandReportProduzieren())
        _CommandReportProduzieren.IconProvider = cmd.IconProvider;
      _CommandReportProduzieren.Click += m_CommandReportProduzieren_Click;
      _CommandReportProduzieren.Update += _CommandReportProduzieren_Update;

      // The static hook points at this plugin's export only while it is loaded, because
      // UnInitialize sets it back to null.
      BriveVik.Easymap.App.Reporting.Commands.CommandReportProduzieren.ExportReportDataFunc = DoExportReportDataEM102;
      manager.RegisteredCommands.Add(_CommandReportProduzieren);

      // The key "exportdata" matches the verb in the handler's help text.
      manager.Application.CommandLineHandlers.Add("exportdata", new DataExportCommandLineHandler());
    }


    private static IWindow GetCommandParentWindow(EMDocument doc)
    {
      Form _form = doc?.Form as Form;
      IWindow result = _form.ToIWindow();

      return result;
    }

    /// <summary>
    /// A new report command is built for each update, bound to e.Document, and its Enabled and
    /// Visible values are copied onto the registered command.
    /// </summary>
    private void _CommandReportProduzieren_Update(Object sender, EMRegisteredCommandArgs e)
    {
      BriveVik.Easymap.App.Reporting.Commands.CommandReportProduzieren cmd = new BriveVik.Easymap.App.Reporting.Commands.CommandReportProduzieren(e.Document);
      cmd.Update(e.Document.Form);
      _CommandReportProduzieren.Enabled = cmd.Enabled;
      _CommandReportProduzieren.Visible = cmd.Visible;
    }

    private async void m_CommandReportProduzieren_Click(Object sender, EMRegisteredCommandArgs e)
    {
      BriveVik.Easymap.App.Reporting.Commands.CommandReportProduzieren cmd = new BriveVik.Easymap.App.Reporting.Commands.CommandReportProduzieren(e.Document);
      await cmd.ExecuteAsync(e.Document.Form);
    }

    private void _Command_Update(Object sender, EMRegisteredCommandArgs e)
    {
      CommandExportData cmd = new CommandExportData();
      cmd.Document = e.Document;
      cmd.Update(e.Document.Form);

      _Command.Visible = cmd.Visible;
      _Command.Enabled = cmd.Enabled;
    }

    /// <summary>
    /// Settings go through the registry: they are loaded before DoExport and saved after it
    /// returns, even when the export was skipped.
    /// </summary>
    private void m_Command_Click(Object sender, EMRegisteredCommandArgs e)
    {
      DataExportSettings s = new DataExportSettings();
      s.LoadFromRegistry();
      DoExport(e.Document, s);
      s.SaveToRegistry();
    }

    /// <summary>
    /// Returns None when the command is hidden or disabled, otherwise the command's
    /// LastDialogResult; both the menu click and the report hook rely on this.
    /// </summary>
    private static WizardNavigationOptions DoExport(EMDocument doc, DataExportSettings exportSettings)
    {
      CommandExportData exportData = new CommandExportData();
      exportData.Document = doc;
      exportData.Settings = exportSettings;
      exportData.Update(doc.Form);

      if (!exportData.Visible || !exportData.Enabled) return WizardNavigationOptions.None;

      // LastDialogResult is read only after AssertCompleted has been called on the execution task.
      exportData.ExecuteAsync(doc.Form).AssertCompleted();
      return exportData.LastDialogResult;
    }

    /// <summary>
    /// Starts from the registry settings, then forces the report, combined mode and no result
    /// display, and uses the output directory as Filename; these changes are not saved back.
    /// </summary>
    private static WizardNavigationOptions DoExportReportDataEM102(EMDocument doc, BriveVik.Easymap.App.Reporting.Commands.CommandReportProduzieren.ExportReportDataSettings data)
    {
      DataExportSettings s = new DataExportSettings();
      s.LoadFromRegistry();
      s.Report = data.Report;
      s.ShowResult = false;
      s.CombinedExportMode = true;
      s.Filename = data.OutputDirectory;
      return DoExport(doc, s);
    }

    public void UnInitialize(EMPluginManager manager)
    {
      _Command.Click -= m_Command_Click;
      _Command.Update -= _Command_Update;
      _Manager.RegisteredCommands.Remove(_Command);
      _CommandReportProduzieren.Click -= m_CommandReportProduzieren_Click;
      _CommandReportProduzieren.Update -= _CommandReportProduzieren_Update;
      _Manager.RegisteredCommands.Remove(_CommandReportProduzieren);
      BriveVik.Easymap.App.Reporting.Commands.CommandReportProduzieren.ExportReportDataFunc = null;

      _Manager = null;
    }

    public void Dispose()
    {
      _Manager = null;
      _Command = null;
    }
  }
}
