/*
 * Host application services: showing errors through options that CreateErrorDialogOptions builds
 * and DisplayError takes, product and path strings, the main window, a hook for thread exceptions,
 * and a modal wait on a task.
 */
using System;
using System.Threading.Tasks;
using BriveVik.Common.Logging;
using BriveVik.Common.UIElements;

namespace BriveVik.Common
{
    public interface IApplication
    {
        void DisplayError(ErrorDialogOptions options);

        ErrorDialogOptions CreateErrorDialogOptions();

        string VersionString { get; }
        string CompanyName   { get; }
        string ProductName   { get; }

        string ProductVersion    { get; }
        string LocalUserAppDataPath { get; }
        string StartupPath { get; }
        string ExecutablePath { get; }

        IWindow MainWnd { get; }

        void OnThreadException(Exception ex);

        Task WaitModal(Task t);
    }
}
