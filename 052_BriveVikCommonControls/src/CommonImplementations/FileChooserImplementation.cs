/*
 * Shows a WinForms open or save dialog with the filter and starting folder from FileChooserArgs,
 * and writes the chosen path back into the args.
 */
using System.Windows.Forms;
using BriveVik.Common.UIServices;
using BriveVik.Common.Winforms;
using BriveVik.Common.UIElements;

namespace BriveVik.Common.Controls.CommonImplementations
	{
	class FileChooserImplementation : IFileChooser
		{
		public BriveVik.Common.UIElements.DlgResult ShowFileChooser(FileChooserArgs args)
            {
            // Only the Open type gets an open dialog; every other type falls through to the save
            // dialog.
            if (args.FileChooserType == FileChooserTypes.Open)
                {
                return ShowOpenFileChooser(args);
                }
            return ShowSaveFileChooser(args);
            }

        public BriveVik.Common.UIElements.DlgResult ShowOpenFileChooser(FileChooserArgs args)
            {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = args.Filter;
            dlg.InitialDirectory = args.InitialDirectory;
            DialogResult res = dlg.ShowDialog(args.Owner.ToWin32());
            // The path is copied only on OK, so after Cancel args.Filename keeps its earlier
            // value.
            if (res == DialogResult.OK)
                {
                args.Filename = dlg.FileName;
                }
            // The dialog result is cast to DlgResult by numeric value.
            return (BriveVik.Common.UIElements.DlgResult)res;
            }

        public BriveVik.Common.UIElements.DlgResult ShowSaveFileChooser(FileChooserArgs args)
            {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = args.Filter;
            dlg.InitialDirectory = args.InitialDirectory;
            DialogResult res = dlg.ShowDialog(args.Owner.ToWin32());
            // Same rule as the open dialog: Filename changes only when the user confirms.
            if (res == DialogResult.OK)
                {
                args.Filename = dlg.FileName;
                }
            return (BriveVik.Common.UIElements.DlgResult)res;
            }
        }
	}
