/*
 * Adds Windows 7 and later taskbar features: a jump list with a "new window" task and the
 * recent-files category, recent-file registration, and a progress display on a window's taskbar
 * button. InitJumpList builds the list only for an interactive session with at least one open
 * form. It does the work on a thread-pool thread, and a "NoJumpList" registry setting turns it
 * off. Errors are reported, not thrown. Progress values use a fixed scale of 0 to 100.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using BriveVik.Easymap.App;
using Microsoft.WindowsAPICodePack.Shell;
using Microsoft.WindowsAPICodePack.Taskbar;
using Application = System.Windows.Forms.Application;
using Resources = BriveVik.Easymap.App.Properties.Resources;

namespace BriveVik.Easymap.App;

internal static class Win7Helper
{
    /// <summary>
    /// Set on the worker thread each time a jump list is built.
    /// </summary>
    private static JumpList _JumpList;

    internal static void InitJumpList()
    {
        try
        {
            if (OSVersionCheck.IsWin7OrAbove)
            {
                if (GlobalConfig.UserInteractive && Application.OpenForms.Count > 0)
                {
                    // The path is read on the calling thread before queuing. The worker uses it
                    // for the link target, the link path and the icon.
                    var exePath = LogFileTraceListener.ExecutablePath;
                    // The outer try covers only the queuing, so the inner handler is what catches
                    // failures during the build.
                    ThreadPool.QueueUserWorkItem(o =>
                    {
                        try
                        {
                            var noJumpList = Registry.Default.ReadValue(RegistrySection.Settings_U, "NoJumpList", false);
                            if (noJumpList)
                            {
                                Trace.TraceInformation("Jumplist deaktiviert");
                                return;
                            }

                            // The task starts the executable with "/NewWindow", and its icon is
                            // taken from the executable itself.
                            var newWinjumpItem =
                                new JumpListLink(exePath, Resources.JumpListNewWindow)
                                {
                                    Title = Resources.JumpListNewWindow,
                                    Path = exePath,
                                    Arguments = "/NewWindow",
                                    IconReference = new IconReference(exePath + ",-2")
                                };

                            _JumpList = JumpList.CreateJumpList();
                            _JumpList.AddUserTasks(newWinjumpItem);
                            _JumpList.KnownCategoryToDisplay = JumpListKnownCategoryType.Recent;
                            // The task and the category reach the taskbar only after Refresh.
                            _JumpList.Refresh();
                            Trace.TraceInformation("Jumplist initialized");
                        }
                        catch (Exception exc)
                        {
                            TraceHelper.TraceAndReportError("InitJumpList", exc, true, true);
                        }
                    });
                }
            }
        }
        catch (Exception exc)
        {
            TraceHelper.TraceAndReportError("InitJumpList", exc, true, true);
        }
    }

    internal static void SetAppID()
    {
    }

    internal static void AddToRecent(string filename)
    {
        // On older systems, nothing is recorded.
        if (OSVersionCheck.IsWin7OrAbove)
            JumpList.AddToRecent(filename);
    }

    internal static void InitialInitProgress(IWin32Window wnd)
    {
        // A null window leaves the taskbar unchanged.
        if (wnd == null)
            return;
        var hwnd = wnd.Handle;
        // Resets the value to 0 of 100 and hides the bar.
        TaskbarManager.Instance.SetProgressValue(0, 100, hwnd);
        TaskbarManager.Instance.SetProgressState(TaskbarProgressBarState.NoProgress, hwnd);
    }

    private static void InitProgress(IWin32Window wnd)
    {
        InitialInitProgress(wnd);
    }

    private static void SetProgress(IWin32Window wnd, TaskbarProgressBarState state, int value, int max)
    {
        // A null window is passed on as IntPtr.Zero.
        var hwnd = wnd == null ? IntPtr.Zero : wnd.Handle;

        // An Indeterminate request changes neither the value nor the state.
        if (state != TaskbarProgressBarState.Indeterminate)
        {
            TaskbarManager.Instance.SetProgressValue(value, max, hwnd);
            TaskbarManager.Instance.SetProgressState(state, hwnd);
        }
    }

    /// <summary>
    /// The value is a percentage. For example, enabled with 40 shows a normal bar at 40 of 100, and
    /// disabled sets the value but hides the bar.
    /// </summary>
    internal static void SetProgress(IWin32Window wnd, bool enabled, int value)
    {
        // This does nothing before Windows 7 or when the window is null.
        if (OSVersionCheck.IsWin7OrAbove && wnd != null)
            SetProgress(wnd, enabled ? TaskbarProgressBarState.Normal : TaskbarProgressBarState.NoProgress, value, 100);
    }
}
