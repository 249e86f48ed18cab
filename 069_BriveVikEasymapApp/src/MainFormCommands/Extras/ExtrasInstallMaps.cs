/*
 * Launches MapManager.exe from the application's startup folder as a separate process and reacts
 * when it exits. The command line carries the parent window handle in hex and, for any page other
 * than the default, a page number. On exit the handler unhooks and disposes the process. It then
 * raises ProcessExited, or reloads the maps when no one is subscribed.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Logging;

namespace BriveVik.Easymap.App.MainFormCommands.Extras;

[CommandOrdinal(1500)]
[Category("Extras\\FirstGroup")]
internal class ExtrasInstallMaps(IContainer c) : MainFormCommand(c, MainFormCommands_Resources.ExtrasInstallMaps)
{
    protected override string GetXamlImageContent() => Resources.Download;

    protected override void OnUpdate(CommandUpdateArgs updateArgs)
    {
        base.OnUpdate(updateArgs);
        // Enabled is forced to true after the base update, overriding what the base decided.
        Enabled = true;
    }

    /// <summary>
    /// These numeric values are passed as they are in the /page argument.
    /// </summary>
    public enum enumDefaultPage : int
    {
        pageDefault = 0,
        pageMaps = 1,
        pageData = 2
    }

    public enumDefaultPage DefaultPage { get; set; }

    private Process? Process { get; set; }

    protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
    {
        if (CancelExecution(commandExecuteArgs))
            return;
        var parent = commandExecuteArgs.GetParentWindow();
        var arguments = "";
        if (parent != null)
            arguments += @"/hwnd:" + parent.Handle.ToString("x");

        // pageDefault adds nothing and pageData adds " /page:2". Without a parent window the
        // argument string therefore starts with a space.
        if (DefaultPage > enumDefaultPage.pageDefault)
            arguments += $" /page:{(int)DefaultPage}";

        var processinfo = new ProcessStartInfo(
             Path.Combine(Application.StartupPath, "MapManager.exe"), arguments);
        // The process is kept so the exit handler can tell whether the exiting process is still
        // the latest one started.
        Process = new Process { StartInfo = processinfo };
        // Without this the Exited event is not raised.
        Process.EnableRaisingEvents = true;
        Process.Exited += Process_Exited;
        _ = Process.Start();
    }

    public event EventHandler? ProcessExited;

    private void Process_Exited(object? sender, EventArgs e)
    {
        try
        {
            if (sender is System.Diagnostics.Process exited)
            {
                exited.Exited -= Process_Exited;
                // A later run may already have replaced Process, so the property is cleared only
                // if it still points at this process.
                if (ReferenceEquals(Process, exited))
                    Process = null;
                exited.Dispose();
            }

            // A subscriber replaces the default map reload; only with no subscriber are the maps
            // reloaded.
            if (ProcessExited != null)
                ProcessExited(this, e);
            else
                BriveVik.Easymap.App.Doc.DocumentHelper.ReloadMaps();
        }
        catch (Exception exc)
        {
            exc.TraceAndReportError();
        }
    }

    protected override void Dispose(bool disposing)
    {
        // Once subscribers are dropped, a process that exits after disposal falls back to
        // reloading the maps.
        ProcessExited = null;
        base.Dispose(disposing);
    }
}
