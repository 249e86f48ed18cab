/*
 * An extender provider adds a Cue property to every TextBox and shows that text as the native cue
 * banner, the hint drawn while the box is empty. SetCue stores the text per box and at once sends
 * EM_SETCUEBANNER to the box's window. GetCue reads the stored value back and returns an empty
 * string for boxes never set and for controls that aren't TextBoxes.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Textfields
{
	[ProvideProperty("Cue", typeof(TextBox))]
	public class CueProvider : Component,
					  IExtenderProvider
	{
		#region Constants, Data Members, Accessors
		const int EM_SETCUEBANNER = 0x1501;

		/// <summary>
		/// Holds the last cue set for each box so GetCue can report it. Entries, and with them the
		/// references to the boxes, stay until Dispose clears the dictionary.
		/// </summary>
		Dictionary<TextBox, string> _Cues = new Dictionary<TextBox, string>();

		private IContainer components = null;
		#endregion

		#region Constructor / Dispose
		public CueProvider()
		{
			InitializeComponent();
		}

		public CueProvider(IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			
			base.Dispose(disposing);

			_Cues.Clear();
		}

		private void InitializeComponent()
		{
		}
		#endregion

		#region IExtenderProvider Implementation
		public bool CanExtend(object extendee)
		{
			if (extendee is TextBox)
			{
				return true;
			}
			return false;
		}
		#endregion

		#region Get/Set Cue
		[Description("Watermarktext")]
		[Browsable(true)]
		[Localizable(true)]
		public void SetCue(Control control, string text)
		{
			if (!(control is TextBox))
				return;

			_Cues[(TextBox)control] = text;

			// Reading Handle creates the window if needed, so the banner is applied even before
			// the box is shown.
			SetCueText((TextBox)control, text);
		}

		[DefaultValue("")]
		[Browsable(true)]
		[Localizable(true)]
		public string GetCue(Control control)
		{
			if (!(control is TextBox))
				return string.Empty;

			if (!_Cues.ContainsKey((TextBox)control))
				return string.Empty;
					
			return _Cues[(TextBox)control];
		}
		#endregion

		#region ShowTextBanner

		public static void SetCueText(System.Windows.Forms.TextBox textBox, string cue)
		{
			// A wParam of 0 hides the cue while the box has focus. ClearCueText sends an empty
			// string to remove the banner.
			SendMessage(textBox.Handle, EM_SETCUEBANNER, 0, cue);
		}
		public static void ClearCueText(System.Windows.Forms.TextBox textBox)
		{
			SendMessage(textBox.Handle, EM_SETCUEBANNER, 0, string.Empty);
		}

		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		static extern int SendMessage(System.IntPtr hWnd, int msg, int wParam, 
			[MarshalAs(UnmanagedType.LPWStr)]string lParam);
		#endregion
	}
}
