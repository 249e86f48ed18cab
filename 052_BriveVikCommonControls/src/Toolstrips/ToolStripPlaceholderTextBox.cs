/*
 * A toolstrip text box that shows a cue banner while it is empty and reports a DPI-scaled
 * preferred width. The banner is sent to the native text box with EM_SETCUEBANNER. That message
 * needs a window handle, so the text is stored and sent again whenever the handle is created.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using BriveVik.Common.Controls.Toolstrips;
using System.ComponentModel;

namespace BriveVik.Common.Controls.Toolstrips
{
	public class ToolStripPlaceholderTextBox : ToolStripTextBox
	{
		[DefaultValue(150)]
		[Localizable(false)]
		public int PreferredWidth { get; set; } = 150;

		private const int EM_SETCUEBANNER = 0x1501;

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern int SendMessage(IntPtr hWnd, int msg, int wParam,
			[MarshalAs(UnmanagedType.LPWStr)] string lParam);

		public ToolStripPlaceholderTextBox()
		{
			this.TextBox.HandleCreated += TextBox_HandleCreated;
		}

		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
		}

		public override Size GetPreferredSize(Size constrainingSize)
		{
			// Only the width is replaced: PreferredWidth is scaled by the auto-scale factor, and
			// the base height is kept.
			Size preferred = base.GetPreferredSize(constrainingSize);
			SizeF autoScaleFactor = HighDPIExtensionMethods.GetAutoScaleFactor((ToolStrip)null);
			preferred.Width = PreferredWidth.Scale(autoScaleFactor);
			return preferred;
		}

		/// <summary>
		/// Sets a text that appears as cue banner in the white text field, if nothing is typed.
		/// </summary>
		[Localizable(true)]
		[DefaultValue("")]
		public string Placeholder
		{
			get { return _Placeholder; }
			set
			{
				// The value is stored first so that TextBox_HandleCreated can send it once a
				// handle exists.
				_Placeholder = value;
				if (TextBox.IsHandleCreated == true)
					SendMessage(TextBox.Handle, EM_SETCUEBANNER, 0, value);
			}
		}

		private void TextBox_HandleCreated(object sender, EventArgs e)
		{
			// Reassigning runs the setter, which now finds a handle; this reapplies the banner
			// after each handle creation.
			this.Placeholder = _Placeholder;
		}

		protected override void Dispose(bool disposing)
		{
			if (TextBox != null)
				TextBox.HandleCreated -= TextBox_HandleCreated;
			base.Dispose(disposing);
		}

		private string _Placeholder;
	}
}
