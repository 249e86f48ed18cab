using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.WinApi;
using System.Text;

namespace BriveVik.Common.Controls.TypeEditors.Forms
{
	/// <summary>
	/// FontDialog with additional backchannels for partial validation of the choice
	/// </summary>
	public class FontEditForm : FontDialog
	{
		/// <summary>
		/// Used for the FontSize ComboBox
		/// </summary>
		public static int[] DefaultAvailableFontSizes = new[]
			{
				1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 14, 16, 18, 20, 24, 36, 48, 72,
			};

		/// <summary>
		/// Used until FontSize is set or OK stores the entered size.
		/// </summary>
		private float m_fontSize = 10;

		/// <summary>
		/// Get or set the current Fontsize.
		/// This method is overridden here because of the strange FontSizes inside the Sytem.Drawing.Font objects 
		/// </summary>
		public float FontSize
		{
			get
			{
				return m_fontSize;
			}
			set
			{
				m_fontSize = FontSizeGlaetten(value);
			}
		}

		/// <summary>
		/// Sizes of 1 and up are rounded to two decimals, so 11.69999980926514 becomes 11.7;
		/// smaller sizes go through MathEx.Glaetten with 2.
		/// </summary>
		private static float FontSizeGlaetten(float s)
		{
			// Workaround because of bugged Font.Size Setter
			// The float Value of Size is not the value set but the value calculated by this expression:
			// Size = emf.m_iHeightFontEM * 72.0 / emf.m_iHeightEM
			// For example: Font size 11.7 will become Size 11.69999980926514

			// (For comparison: System.Font is also calculating wrong!)

			if (s >= 1)
				return (float)Math.Round(s, 2); // geht bis einschließlich 42 (immer) und bis 66 (wenn auf dreistellige Kommastelle gerundet)

			return (float)MathEx.Glaetten(s, 2);
		}

		/// <summary>
		/// The Valid flags carry state between dialog runs: OK sets each from whether its field is
		/// empty, and WM_INITDIALOG clears the fields marked invalid.
		/// </summary>
		private bool m_bFontNameValid = true;
		/// <summary>
		/// Wenn nicht true, ist der eingegebene Wert für den Schriftnamen ungültig
		/// </summary>
		public bool FontNameValid
		{
			get { return m_bFontNameValid; }
			set { m_bFontNameValid = value; }
		}

		private bool m_bFontSizeValid = true;
		/// <summary>
		/// Wenn nicht true, ist der eingegebene Wert für den Schriftgröße ungültig
		/// </summary>
		public bool FontSizeValid
		{
			get { return m_bFontSizeValid; }
			set { m_bFontSizeValid = value; }
		}
		private bool m_bFontStyleValid = true;
		/// <summary>
		/// Wenn nicht true, ist der eingegebene Wert für den Style ungültig
		/// </summary>
		public bool FontStyleValid
		{
			get { return m_bFontStyleValid; }
			set { m_bFontStyleValid = value; }
		}

		private bool m_bEnableFontSize = true;
		/// <summary>
		/// Wenn false, wird das EineingabeFeld für die Schriftgröße nicht bearbeitet und die FontLB ebenso. Default: true
		/// </summary>
		public bool EnableFontSize
		{
			get { return m_bEnableFontSize; }
			set
			{
				// The hook reads this only on WM_INITDIALOG, so after that a change would have no
				// effect and is refused.
				if (_initialized)
					throw new InvalidOperationException("Must be set before the dialog is shown");

				m_bEnableFontSize = value;
			}
		}


		private bool _showFontPreview;
		/// <summary>
		/// Wenn false, wird die Schriftvorschau ausgeblendet. Default: false
		/// </summary>
		public bool ShowFontPreview
		{
			get { return _showFontPreview; }
			set
			{
				// Read only on WM_INITDIALOG, so it is locked once the dialog is up.
				if (_initialized)
					throw new InvalidOperationException("Must be set before the dialog is shown");

				_showFontPreview = value;
			}
		}

		/// <summary>
		/// Returns the window handle of the list box of a combo box.
		/// </summary>
		/// <param name="hwndCombo">Handle of the combo box</param>
		/// <returns></returns>
		private static IntPtr GetListBox(IntPtr hwndCombo)
		{
			// cbSize must hold the struct size before GetComboBoxInfo, or the call does not fill
			// the struct.
			var cbi = new BriveVik.WinApi.Win32.COMBOBOXINFO();
			cbi.cbSize = Marshal.SizeOf(typeof(BriveVik.WinApi.Win32.COMBOBOXINFO));
			BriveVik.WinApi.Win32.GetComboBoxInfo(hwndCombo, ref cbi);
			return cbi.hwndList;
		}

		/// <summary>
		/// Retrieves the text of the specified window.
		/// </summary>
		/// <param name="hWnd">Window handle.</param>
		/// <returns></returns>
		public static string GetWin32Text(IntPtr hWnd)
		{
			// Allocate correct string length first
			int length = BriveVik.WinApi.Win32.GetWindowTextLength(hWnd);
			// One extra for the terminating null; GetWindowText copies at most Capacity - 1
			// characters.
			var sb = new StringBuilder(length + 1);
			BriveVik.WinApi.Win32.GetWindowText(hWnd, sb, sb.Capacity);
			return sb.ToString();
		}

		protected override IntPtr HookProc(IntPtr hWnd, int msg, IntPtr wparam, IntPtr lparam)
		{
			if (msg == WM_INITDIALOG)
			{
				// First get all the control window handles.
				IntPtr hFontSizeComboBoxItemList = BriveVik.WinApi.Win32.GetDlgItem(hWnd, cmb3); // Combo box holding the font size
				IntPtr hFontSizeComboBoxHandle = GetListBox(hFontSizeComboBoxItemList);
				IntPtr hFontNameComboBoxHandle = BriveVik.WinApi.Win32.GetDlgItem(hWnd, cmb1); // Font name combo box
				IntPtr hFontStyleComboBoxHandle = BriveVik.WinApi.Win32.GetDlgItem(hWnd, cmb2); // Font style combo box
				IntPtr hFontSizeLableHandle = BriveVik.WinApi.Win32.GetDlgItem(hWnd, stc3); // NOTE "stc1" ist vertauscht! 
				IntPtr hFontPreviewListHandle = BriveVik.WinApi.Win32.GetDlgItem(hWnd, stc4); // NOTE "stc2" ist vertauscht!
				IntPtr hFontPreviewGroupBoxHandle = BriveVik.WinApi.Win32.GetDlgItem(hWnd, grp2);


				// Call the original hook code first.
				IntPtr result = base.HookProc(hWnd, msg, wparam, lparam);

				#region Ugly workaround because of bugged Font.Size Setter

				// Runs after the base hook, so these entries replace the size list the dialog
				// filled in.
				int[] availableFontSizes = AvailableFontSizes;
				if (availableFontSizes.Any()) // not empty
				{
					// Clear the Font Size combo box.
					BriveVik.WinApi.Win32.SendMessage(hFontSizeComboBoxItemList, CB_RESETCONTENT,
										 IntPtr.Zero, IntPtr.Zero);
					int count = ((IntPtr)BriveVik.WinApi.Win32.SendMessage(hFontSizeComboBoxItemList, CB_GETCOUNT,
													   IntPtr.Zero, IntPtr.Zero)).ToInt32();

					TraceHelper.Assert(count == 0);

					// Fill the combo box
					foreach (int fontSizeValue in availableFontSizes.AsEnumerable().Reverse())
					{
						// Formatted with the UI culture, so the entries match the culture the user
						// sees.
						string fontSizeValueString = fontSizeValue.ToString(System.Threading.Thread.CurrentThread.CurrentUICulture);
						IntPtr fontSize = Marshal.StringToBSTR(fontSizeValueString);
						BriveVik.WinApi.Win32.SendMessage(hFontSizeComboBoxItemList, CB_INSERTSTRING, IntPtr.Zero, fontSize);
						Marshal.FreeBSTR(fontSize);
					}
				}

				#endregion

				// From here on, the setters of AvailableFontSizes, EnableFontSize and
				// ShowFontPreview throw.
				_initialized = true;

				// Change some settings of the dialog (whose values should *not* be reset to the default values, like in the original dialog):

				// Show previous value of font size (if found)
				if (m_bFontSizeValid)
				{
					// The selection is cleared before the text is written, so a size that is not
					// in the list, such as 11.7, still shows in the field.
					BriveVik.WinApi.Win32.SendMessage(hFontSizeComboBoxItemList, CB_SETCURSEL, -1, 0);
					BriveVik.WinApi.Win32.SetWindowText(hFontSizeComboBoxItemList, m_fontSize.ToString());
				}
				else
				{
					// keine unzulässigen
					BriveVik.WinApi.Win32.SetWindowText(hFontSizeComboBoxItemList, "");
					// An invalid size opens as an empty field with no selection.
					BriveVik.WinApi.Win32.SendMessage(hFontSizeComboBoxItemList, CB_SETCURSEL, -1, 0);
				}

				// Remove previous invalid font names
				if (!m_bFontNameValid)
				{
					// An empty name field also reads back as invalid on OK, so the state persists
					// until the user picks a name.
					BriveVik.WinApi.Win32.SetWindowText(hFontNameComboBoxHandle, "");
					BriveVik.WinApi.Win32.SendMessage(hFontNameComboBoxHandle, CB_SETCURSEL, -1, 0);
				}

				// Remove previous invalid font styles
				if (!m_bFontStyleValid)
				{
					// The style selection is captured only once, before the first clear, so OK can
					// restore it later.
					if (_lastSelStyle < 0)
						_lastSelStyle = ((IntPtr)BriveVik.WinApi.Win32.SendMessage(hFontStyleComboBoxHandle, CB_GETCURSEL, 0, 0)).ToInt32();

					BriveVik.WinApi.Win32.SetWindowText(hFontStyleComboBoxHandle, "");
					BriveVik.WinApi.Win32.SendMessage(hFontStyleComboBoxHandle, CB_SETCURSEL, -1, 0);
				}

				// Hide the font size controls
				if (!m_bEnableFontSize)
				{
					// The size label is hidden together with the combo box.
					BriveVik.WinApi.Win32.ShowWindow(hFontSizeComboBoxItemList, BriveVik.WinApi.Win32.WindowShowStyle.Hide);
					BriveVik.WinApi.Win32.ShowWindow(hFontSizeLableHandle, BriveVik.WinApi.Win32.WindowShowStyle.Hide);
				}

				if (!ShowFontPreview)
				{
					// ShowWindow is called only for handles that GetDlgItem found.
					if (hFontPreviewListHandle != IntPtr.Zero)
						BriveVik.WinApi.Win32.ShowWindow(hFontPreviewListHandle, BriveVik.WinApi.Win32.WindowShowStyle.Hide);

					if (hFontPreviewGroupBoxHandle != IntPtr.Zero)
						BriveVik.WinApi.Win32.ShowWindow(hFontPreviewGroupBoxHandle, BriveVik.WinApi.Win32.WindowShowStyle.Hide);
				}

				return result;
			}
			else if (msg == WM_COMMAND && wparam.ToInt32() == IDOK)
			{
				// On OK the entries are read back and checked before the base hook handles the
				// click.
				IntPtr hFontSizeComboBoxItemList = BriveVik.WinApi.Win32.GetDlgItem(hWnd, cmb3); // Combo box holding the font size
				IntPtr hFontNameComboBoxHandle = BriveVik.WinApi.Win32.GetDlgItem(hWnd, cmb1); // Font name combo box
				IntPtr hFontStyleComboBoxHandle = BriveVik.WinApi.Win32.GetDlgItem(hWnd, cmb2); // Font style combo box

				// Ge the current font size control
				string strFontSize = GetWin32Text(hFontSizeComboBoxItemList);

				// Empty size text keeps the previous m_fontSize; text that does not parse falls
				// back to 8.
				if (strFontSize != "")
				{
					// float.TryParse uses the current culture, so the decimal separator must match
					// it.
					if (!float.TryParse(strFontSize, out m_fontSize))
						m_fontSize = 8; // Default
				}

				// A nonzero hook result tells the dialog the message was handled, so OK is
				// swallowed and the dialog stays open.
				if (m_fontSize <= 0)
				{
					MessageBox.Show(TypeEditors_Forms_Resources.ErrorFontToSmall);
					return new IntPtr(1);
				}

				// An empty field marks the size invalid, so the next opening shows it empty again.
				m_bFontSizeValid = GetWin32Text(hFontSizeComboBoxItemList) != "";

				// Font Size is reset to same as MS Word. Funny way, but works. :)
				BriveVik.WinApi.Win32.SetWindowText(hFontSizeComboBoxItemList, "10");


				// Check the Font Name
				m_bFontNameValid = GetWin32Text(hFontNameComboBoxHandle) != "";

				// Check the Font Style
				m_bFontStyleValid = GetWin32Text(hFontStyleComboBoxHandle) != "";

				// With a valid name but an empty style, the style remembered at init is reselected
				// so the dialog has a style to return.
				if (m_bFontNameValid && !m_bFontStyleValid && _lastSelStyle >= 0)
					BriveVik.WinApi.Win32.SendMessage(hFontStyleComboBoxHandle, CB_SETCURSEL, _lastSelStyle, 0);
			}

			// Every other message, and OK after the checks, goes to the base hook.
			return base.HookProc(hWnd, msg, wparam, lparam);
		}

		/// <summary>
		/// Mono's own dialog never calls HookProc, so there the size is shown in and read back from
		/// its size text box as the hook does with the size combo box. Its size list and sample show
		/// Font's size in points, so Font gets the same number.
		/// </summary>
		protected override bool RunDialog(IntPtr hWndOwner)
		{
			if (Environment.OSVersion.Platform != PlatformID.Win32NT)
			{
				Font = new Font(Font.FontFamily, m_fontSize, Font.Style);
				MonoFontSizeTextBox.Text = m_bFontSizeValid ? m_fontSize.ToString() : "";
				MonoFontSizeTextBox.FindForm().FormClosed -= MonoDialogClosed;
				MonoFontSizeTextBox.FindForm().FormClosed += MonoDialogClosed;
			}
			return base.RunDialog(hWndOwner);
		}

		private TextBox MonoFontSizeTextBox => (TextBox)typeof(FontDialog).GetField("fontsizeTextBox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(this);

		private void MonoDialogClosed(object sender, FormClosedEventArgs e)
		{
			if (((Form)sender).DialogResult != DialogResult.OK)
				return;
			string strFontSize = MonoFontSizeTextBox.Text;
			if (strFontSize != "" && !float.TryParse(strFontSize, out m_fontSize))
				m_fontSize = 8; // Default
			m_bFontSizeValid = strFontSize != "";
		}

		private bool _initialized;
		/// <summary>
		/// -1 means no style has been remembered yet.
		/// </summary>
		private int _lastSelStyle = -1;

		/// <summary>
		/// Sizes to appear in the font size list. Must be set *before* the dialog is shown. 
		/// When not set, DefaultAvailableFontSizes is used.
		/// </summary>
		public int[] AvailableFontSizes
		{
			get { return availableFontSizes; }
			set
			{
				if (_initialized)
					throw new InvalidOperationException("AvailableFontSizes must be set before the dialog is shown");

				// null restores the defaults and empty throws, so the list is never empty.
				if (value == null)
					value = DefaultAvailableFontSizes;

				if (value.Length == 0)
					throw new ArgumentException("AvailableFontSizes must not be empty");

				availableFontSizes = value;
			}
		}

		int[] availableFontSizes = DefaultAvailableFontSizes;


		protected const int WM_SETFOCUS         = 0x0007;
		protected const int WM_INITDIALOG       = 0x0110;
		protected const int WM_LBUTTONDOWN      = 0x0201;
		protected const int WM_RBUTTONDOWN      = 0x0204;
		protected const int WM_MOVE             = 0x0003;
		protected const int WM_COMMAND          = 0x00000111;
		protected const uint WM_GETTEXTLENGTH = 0x000E;
		protected const uint WM_GETTEXT = 0x000D;
		protected const uint WM_SHOWWINDOW = 0x18;
		protected const uint WM_ENABLE = 0xA;
		protected const uint CB_SETCURSEL    = 0x014E;
		protected const uint CB_GETCURSEL = 0x00000147;

		protected const uint CB_INSERTSTRING =    0x0000014A;
		protected const uint CB_ADDSTRING =       0x00000143;
		protected const uint CB_GETCOUNT =        0x00000146;
		protected const uint CB_DELETESTRING =    0x00000143;
		protected const uint CB_RESETCONTENT =    0x0000014B;

		protected const int IDOK = 0x0001;
		protected const int cmb1 = 0x0470;
		protected const int cmb2 = 0x0471;
		protected const int cmb3 = 0x0472;

		protected const int stc1 = 0x0440;
		protected const int stc2 = 0x0441;
		protected const int stc3 = 0x0442; // NOTE "stc1" ist vertauscht! Sorry, aber das ist die größe!
		protected const int stc4 = 0x0443; // NOTE "stc2" ist vertauscht! + Dito

		// groups
		protected const int grp1 = 0x0430;
		protected const int grp2 = 0x0431;
		protected const int grp3 = 0x0432; // sample

		protected const int grp4 = 0x0433;

	}
}
