using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Theming.Winforms;
using BriveVik.Common;

namespace BriveVik.Common.Controls.Toolstrips
{
	/// <summary>
	/// Specifies a ToolStrip which does not remove focus.
	/// </summary>
	public class DialogControlsToolStrip : DefaultSizeToolStrip
	{
		/// <summary>
		/// WM_MOUSEACTIVATE is the Win32 message sent when a mouse click would activate a window;
		/// answering MA_ACTIVATE activates it without the base handling.
		/// </summary>
		private const int WM_MOUSEACTIVATE = 0x21;
		private const int MA_ACTIVATE = 1;

		/// <summary>
		/// Gets and sets whether focus should be set, when the mouse is clicked on the toolstrip.
		/// </summary>
		[DefaultValue(true)]
		public bool ShouldFocus { get; set; } = true;

		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		public DialogControlsToolStrip()
		{
		}

		/// <summary>
		/// This overridden method will cause focus on click and not deselect the control.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (ShouldFocus && m.Msg == WM_MOUSEACTIVATE)
			{
				// The message is answered here and not passed to the base, so the base
				// mouse-activation handling is skipped entirely.
				m.Result = new IntPtr(MA_ACTIVATE);
			}
			else
			{
				base.WndProc(ref m);
			}
		}

		/// <summary>
		/// Will be called, if the renderer gets changed.
		/// </summary>
		protected override void OnRendererChanged(EventArgs e)
		{
			base.OnRendererChanged(e);
			// If the renderer is the themed one but not in ToolStripMode.NoFocus,
			// then set the renderer to dialog controls style.
			ThemedToolstripRenderer r = Renderer as ThemedToolstripRenderer;
			// Setting Renderer below raises this event again; the NoFocus check stops that from
			// recursing.
			if (r == null || r.ToolstripMode == ToolstripModes.NoFocus)
				return;
			Renderer = ThemedToolstripRenderer.Instance(ToolstripModes.NoFocus);
		}
	}
}
