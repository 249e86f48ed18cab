/*
 * Builds open-file dialog arguments from a FindFileInfo, shows the dialog and returns its result
 * with the file name read back from those arguments. It also hands out a disposable
 * PleaseWaitSuspend object.
 */
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Controls.FileDialogs;
using BriveVik.Common.IO;
using BriveVik.Common.Logging;
using System;
using System.IO;

namespace BriveVik.Easymap.App.Dialogs
{
    internal static class FileSearchDialogHelper
    {
        public static FileSearchDialogResult ShowFileSearchDialog(FindFileInfo info)
        {
            OpenFileDialogArgs dlgArgs = new OpenFileDialogArgs();
            dlgArgs.Filter = info.Filter;
            dlgArgs.DefaultExtension = info.DefaultExtension;
            dlgArgs.CheckFileExists = true;
            dlgArgs.DereferenceLinks = false;
            dlgArgs.RestoreDirectory = true;
            dlgArgs.Title = info.Title;
            dlgArgs.Parent = System.Windows.Forms.WinFormsUI_System_Extensions.ToWin32(info.Owner);
            dlgArgs.HelpKeyword = info.HelpKeyword;

            try
            {
                // A starting directory is kept only if it is a URL or an existing directory, so a
                // stale path is dropped.
                if (!string.IsNullOrEmpty(info.InitialDirectory))
                {
                    if (UrlPath.IsUrl(info.InitialDirectory) || Directory.Exists(info.InitialDirectory))
                    {
                        dlgArgs.InitialDirectory = info.InitialDirectory;
                    }
                }
                if (!string.IsNullOrEmpty(info.OldFilename))
                {
                    // The old file's directory fills in only when no valid initial directory was
                    // set, so an explicit one wins.
                    if (string.IsNullOrEmpty(dlgArgs.InitialDirectory))
                    {
                        dlgArgs.InitialDirectory = UrlPath.GetDirectoryName(info.OldFilename);
                    }

                    dlgArgs.Filename = UrlPath.GetFileName(info.OldFilename);
                }
            }
            catch (Exception exc)
            {
                // Path errors are reported, and the dialog still opens with whatever arguments
                // were set before the failure.
                TraceHelper.TraceAndReportError(exc, true, true);
            }

            var result = FileDialog.ShowOpenFileDialog(dlgArgs, UrlPath.IsLocal(info.OldFilename));
            // FileName is read from the arguments object after the dialog returns, not from info.
            return new FileSearchDialogResult { DialogResult = result, FileName = dlgArgs.Filename };
        }

        public static IDisposable SuspendWaitDialog()
        {
            // The caller owns the returned object and can scope it with a using block.
            return new PleaseWaitSuspend();
        }
    }
}
