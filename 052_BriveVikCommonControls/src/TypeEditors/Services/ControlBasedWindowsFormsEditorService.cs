using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace BriveVik.Common.Controls.TypeEditors.Services
{
	/// <summary>
	/// IWindowsFormsEditorService for type editors used outside a PropertyGrid: drop-down editors
	/// are shown in a <see cref="ControlWrappingForm"/> below <see cref="DropDownAlign"/> (client coordinates of
	/// the hosting control), modal editors as dialog owned by the hosting control's form.
	/// </summary>
	public class ControlBasedWindowsFormsEditorService : IWindowsFormsEditorService
	{
		private Form m_dropDownForm;
		private bool m_closeRequested;

		public ControlBasedWindowsFormsEditorService(Control hostingForm)
			: this(hostingForm, Rectangle.Empty)
		{
		}

		public ControlBasedWindowsFormsEditorService(Control hostingForm, Rectangle dropDownAlign)
		{
			HostingForm = hostingForm;
			DropDownAlign = dropDownAlign;
		}

		/// <summary>
		/// The drop-down opens at this point (client coordinates of the hosting control).
		/// </summary>
		public ControlBasedWindowsFormsEditorService(Control hostingForm, Point dropDownLocation)
			: this(hostingForm, new Rectangle(dropDownLocation, Size.Empty))
		{
		}

		/// <summary>The control the drop-down and dialogs belong to.</summary>
		public Control HostingForm { get; private set; }

		/// <summary>
		/// Area (client coordinates of <see cref="HostingForm"/>) the drop-down is aligned to: it
		/// opens below its bottom left corner. Empty: below the whole hosting control.
		/// </summary>
		public Rectangle DropDownAlign { get; set; }

		/// <summary>Minimum width of the drop-down; 0 uses the width of the aligned area.</summary>
		public int DropDownWidth { get; set; }

		/// <summary>
		/// Creates the borderless window the drop-down control is shown in.
		/// </summary>
		protected virtual Form CreateControlWrappingForm(Control control)
		{
			return new ControlWrappingForm(control);
		}

		public void DropDownControl(Control control)
		{
			if (control == null)
				return;
			CloseDropDown();

			Rectangle align = DropDownAlign;
			if (align.IsEmpty && align.Location.IsEmpty && HostingForm != null)
				align = HostingForm.ClientRectangle;

			Size controlSize = control.Size;
			Form f = CreateControlWrappingForm(control);
			if (f == null)
				return;
			int width = Math.Max(Math.Max(controlSize.Width, DropDownWidth), align.Width);
			f.ClientSize = new Size(width + 2, controlSize.Height + 2);

			Point screen = HostingForm != null ? HostingForm.PointToScreen(new Point(align.Left, align.Bottom)) : Cursor.Position;
			Rectangle wa = Screen.FromPoint(screen).WorkingArea;
			if (screen.Y + f.Height > wa.Bottom)
			{
				// Not enough room below: open above the aligned area.
				Point top = HostingForm != null ? HostingForm.PointToScreen(new Point(align.Left, align.Top)) : screen;
				screen.Y = Math.Max(wa.Top, top.Y - f.Height);
			}
			if (screen.X + f.Width > wa.Right)
				screen.X = Math.Max(wa.Left, wa.Right - f.Width);
			f.Location = screen;

			m_dropDownForm = f;
			m_closeRequested = false;
			// The wrapping form closes itself on Escape and when another window is activated.
			f.FormClosed += (s, e) => m_closeRequested = true;

			IWin32Window owner = HostingForm != null ? HostingForm.FindForm() : null;
			if (owner != null)
				f.Show(owner);
			else
				f.Show();
			control.Focus();

			// The editor expects DropDownControl to return only when the drop-down closed.
			while (!m_closeRequested && f.Visible && !f.IsDisposed)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}

			f.Controls.Remove(control);
			f.Close();
			f.Dispose();
			if (m_dropDownForm == f)
				m_dropDownForm = null;
			if (HostingForm != null && !HostingForm.IsDisposed)
				HostingForm.Focus();
		}

		public void CloseDropDown()
		{
			m_closeRequested = true;
		}

		public DialogResult ShowDialog(Form dialog)
		{
			if (dialog == null)
				return DialogResult.None;
			IWin32Window owner = HostingForm != null ? HostingForm.FindForm() : null;
			return owner != null ? dialog.ShowDialog(owner) : dialog.ShowDialog();
		}
	}
}
