using System;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.WinApi;
using BriveVik.Common.Controls.TypeEditors.Forms.FontEditForm_Controls;
using System.ComponentModel;

namespace BriveVik.Common.Controls.TypeEditors.Forms
{
	/// <summary>
	/// Variant of the system font edit dialog, but this variant that you can possibly checken whether the values entered makes sense (in-operation FormValidationCheck)
	/// and you can increase/decrease the font size, or whatever increment is needed.
	/// </summary>
	public class FontEditFormWithButtons : FontEditForm
	{
		private FontEditFormAdditionalToolbar m_toolbar;
		private IntPtr m_hWnd;



		/// <summary>
		/// Ctor
		/// </summary>
		public FontEditFormWithButtons()
		{
			IncrementAmount = 1;
		}

		/// <summary>
		/// Rufe Größe eines Controls des Dialogs auf (z.B. cmb1 um das ListBox des FontFamily-Controls in der Mitte zu lesen)
		/// </summary>
		/// <param name="hWnd"></param>
		public Rectangle GetBounds(IntPtr hWnd)
		{
			BriveVik.WinApi.Win32.RECT rect;
			BriveVik.WinApi.Win32.GetWindowRect(hWnd, out rect);

			return (Rectangle)rect;
		}

		protected override IntPtr HookProc(IntPtr hWnd, int msg, IntPtr wparam, IntPtr lparam)
		{
			// The base hook runs first, so the size list and the checks are done before the
			// toolbar is created or moved.
			IntPtr result = base.HookProc(hWnd, msg, wparam, lparam);


			if (msg == WM_INITDIALOG)
			{
				m_toolbar = new FontEditFormAdditionalToolbar();
				m_toolbar.VergroessernClicked += m_toolbar_VergroessernClicked;
				m_toolbar.VerkleinernClicked += m_toolbar_VerkleinernClicked;

				IWin32Window win = this as IWin32Window;
				// The toolbar is shown with the dialog as owner.
				m_toolbar.Show(win);

				// The button handlers use this handle to reach the size combo box.
				m_hWnd = hWnd;
			}
			else if (msg == WM_MOVE ||
					 // Reserve initialization of control location to last possible event. ACHTUNG kann zu Fehler führen wenn keines der beiden Events je kommt.
					(msg == 0x0014 /* WM_ERASEBKGND */ && !m_bInitPos)) 
			{
				// WM_MOVE repositions on every move; WM_ERASEBKGND is only used until the first
				// placement.
				if (m_toolbar != null)
				{
					m_bInitPos = true;

					IntPtr hFontSizeComboBoxItemList = BriveVik.WinApi.Win32.GetDlgItem(hWnd, cmb3); // Combo box holding the font size
					Rectangle sizeCBRect = GetBounds(hFontSizeComboBoxItemList);

					// GetWindowRect gives screen coordinates. Example: combo right 300, bottom
					// 200, toolbar height 24 gives location (310, 176), bottom-aligned with the
					// combo.
					m_toolbar.Location = new Point(sizeCBRect.Right + 10, sizeCBRect.Bottom - m_toolbar.Height);
				}
			}


			return result;
		}

		/// <summary>
		/// Accumulated font size change, used when no font size is entered in the dialog
		/// </summary>
		public float Increment { get; set; }

		private bool HasFontSize
		{
			get
			{
				IntPtr hFontSizeComboBoxItemList = BriveVik.WinApi.Win32.GetDlgItem(m_hWnd, cmb3); // Combo box holding the font size
				return (hFontSizeComboBoxItemList != IntPtr.Zero) &&
				       !string.IsNullOrEmpty(GetWin32Text(hFontSizeComboBoxItemList));
			}
		}

		private void IncrementFontSize(float fIncrement)
		{
			IntPtr hFontSizeComboBoxItemList = BriveVik.WinApi.Win32.GetDlgItem(m_hWnd, cmb3); // Combo box holding the font size
			if (hFontSizeComboBoxItemList == IntPtr.Zero)
				return;
			string str = GetWin32Text(hFontSizeComboBoxItemList);
			float f;
			if (float.TryParse(str, out f))
			{
				f += fIncrement;
				// A step that would reach zero or below is ignored.
				if (f > 0)
					BriveVik.WinApi.Win32.SetWindowText(hFontSizeComboBoxItemList, f.ToString());
			}
		}

		/// <summary>
		/// How much the fontsize should be incremented/decremented when the button is hit
		/// Standard value is 1
		/// </summary>
		[DefaultValue(1f)]
		public float IncrementAmount { get; set; }

		void m_toolbar_VerkleinernClicked(object sender, System.EventArgs e)
		{
			// With a size in the field the step goes straight into it; otherwise it is added to
			// Increment for the caller to apply.
			if (HasFontSize)
			{
				IncrementFontSize(-IncrementAmount);
			}
			else
				Increment -= IncrementAmount;

			UpdateIncrementDisplay();
		}

		void m_toolbar_VergroessernClicked(object sender, System.EventArgs e)
		{
			if (HasFontSize)
			{
				IncrementFontSize(IncrementAmount);
			}
			else
				Increment += IncrementAmount;

			UpdateIncrementDisplay();
		}

		private void UpdateIncrementDisplay()
		{
			// A zero total clears the display.
			m_toolbar.IncrementDisplay = (Increment == 0) ? null : Increment.ToString("+0;-0");
		}


		private bool m_bInitPos;
	}
}
