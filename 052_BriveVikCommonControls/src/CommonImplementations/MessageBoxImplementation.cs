/*
 * Shows message boxes and plays message beeps by casting the library's own enums straight to the
 * WinForms and Win32 values.
 */
using System.Windows.Forms;
using BriveVik.Common.UIServices;
using  BriveVik.Common.Winforms;
using BriveVik.Common.UIElements;
using BriveVik.Common.Controls.ComponentModel;

namespace BriveVik.Common.Controls.CommonImplementations
	{
	class MessageBoxImplementation : IMessageBox
		{

		#region IMessageBox Members

		public BriveVik.Common.UIElements.DlgResult ShowMessageBox(ShowMessageBoxArgs e)
            {
            // Begin and End are paired in try/finally, so the deferrer's suspension ends even if
            // showing the box throws.
            Deferrer.BeginSuspendActions();
            try
                {
                return (BriveVik.Common.UIElements.DlgResult)MessageBox.Show(e.Owner.ToWin32(),
                                        e.Text,
                                        e.Caption,
                                        (MessageBoxButtons)e.Buttons,
                                        (MessageBoxIcon)e.Icon
                                        );
                }
            finally
                {
                Deferrer.EndSuspendActions();
                }
            }

		public void DoMessageBeep(MBIcon beepType)
			{
            // The icon type goes to the Win32 MessageBeep as its numeric value.
            BriveVik.WinApi.Win32.MessageBeep((uint)beepType);
			}
		#endregion
		}
	}
