/*
 * Lets an MStructureHierarchy ask the user questions through a WinForms dialog. ConnectUI installs
 * QuestionHandler as the hierarchy's callback. The handler shows the question in a three-button
 * box, applies the default button and icon, and translates the clicked button back into the index
 * 0, 1 or 2.
 */
using System.Windows.Forms;
using BriveVik.Common.AppHelper;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.Maps.Aggregation.Physical;

namespace BriveVik.Easymap.Aggregation.Commands.Optimierung
{
	public static class MStructureHierarchyUIConnector
	{
		public static void ConnectUI(this MStructureHierarchy sh)
		{
			if (sh != null)
			{
				// A null hierarchy is ignored, so calling ConnectUI needs no null check.
				sh.QuestionHandler = QuestionHandler;
			}
		}

		private static int QuestionHandler(string question, string option1, string option2, string option3, int defaultOption, uint iconStyle)
		{
            CustomMessageBox customMessageBox = new CustomMessageBox();
            TextBox textBox = new TextBox();
            textBox.Multiline = true;
            textBox.Text = question;
            textBox.BorderStyle = BorderStyle.None;
            customMessageBox.Text = string.Empty;
            customMessageBox.SetContent(textBox);
            // The three labels are attached to OK, Retry and Cancel; the switch at the end maps
            // those results back to 0, 1 and 2.
            customMessageBox.SetCustomButtons(DialogResult.OK, option1, DialogResult.Retry, option2, DialogResult.Cancel, option3);
            // 0 selects the first button, 1 the second, and any other value, including negative
            // ones, the third.
            switch (defaultOption)
            {
                case 0:
                    customMessageBox.DefaultButton = MessageBoxDefaultButton.Button1;
                    break;
                case 1:
                    customMessageBox.DefaultButton = MessageBoxDefaultButton.Button2;
                    break;
                default:
                    customMessageBox.DefaultButton = MessageBoxDefaultButton.Button3;
                    break;
            }
            // iconStyle is cast by number, so the caller has to pass MessageBoxIcon values.
            customMessageBox.IconType = (MessageBoxIcon)iconStyle;
            DialogResult dialogResult = DialogResult.OK;
            // Both the box and the PleaseWaitSuspend scope are disposed as soon as the modal
            // dialog returns.
            using (customMessageBox)
            using (new PleaseWaitSuspend())
            {
                dialogResult = customMessageBox.ShowDialog(ApplicationMainWnd.MainWnd);
            }
            switch (dialogResult)
            {
                case DialogResult.OK:
                    return 0;
                case DialogResult.Retry:
                    return 1;
                // Any result other than OK or Retry, including Cancel, counts as the third option.
                default:
                    return 2;
            }
        }
	}
}
