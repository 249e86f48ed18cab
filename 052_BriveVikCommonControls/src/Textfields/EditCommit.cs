using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Textfields
{
	/// <summary>
	/// Text box that reports a finished edit through <see cref="CommitChange"/>: on Enter, when
	/// focus leaves (<see cref="FireCommitOnLeave"/>), or on every change of Text
	/// (<see cref="FireCommitEventAtTextPropertyChange"/>). Typed keys are limited to
	/// <see cref="InputFormat"/>.
	/// </summary>
	public class EditCommit : TextBox
	{
		private bool m_dirty;
		private string m_lastCommitted;

		public EditCommit()
		{
			FireCommitEventAtTextPropertyChange = true;
			FireCommitOnLeave = true;
			InputFormat = EditCommitFormat.None;
		}

		/// <summary>Raised when the edit is committed.</summary>
		public event EventHandler CommitChange;

		[DefaultValue(EditCommitFormat.None)]
		public EditCommitFormat InputFormat { get; set; }

		/// <summary>When true setting Text by code commits at once.</summary>
		[DefaultValue(true)]
		public bool FireCommitEventAtTextPropertyChange { get; set; }

		/// <summary>When true leaving the box commits a changed text.</summary>
		[DefaultValue(true)]
		public bool FireCommitOnLeave { get; set; }

		public override string Text
		{
			get { return base.Text; }
			set
			{
				bool changed = base.Text != value;
				base.Text = value;
				m_dirty = false;
				if (changed && FireCommitEventAtTextPropertyChange)
					OnCommitChange(EventArgs.Empty);
				else
					m_lastCommitted = base.Text;
			}
		}

		/// <summary>
		/// Commits the current text now.
		/// </summary>
		public void ForceCommit()
		{
			m_dirty = false;
			OnCommitChange(EventArgs.Empty);
		}

		protected virtual void OnCommitChange(EventArgs e)
		{
			m_lastCommitted = base.Text;
			if (CommitChange != null)
				CommitChange(this, e);
		}

		/// <summary>
		/// Whether a typed character is taken; by default checked against <see cref="InputFormat"/>.
		/// </summary>
		protected virtual bool MustAcceptKey(char c)
		{
			return EditCommitFormatOps.AllowedInputKey(InputFormat, this, c);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if (e.KeyChar == (char)Keys.Return && !Multiline)
			{
				e.Handled = true;
				m_dirty = false;
				OnCommitChange(EventArgs.Empty);
				return;
			}
			if (!MustAcceptKey(e.KeyChar))
			{
				e.Handled = true;
				return;
			}
			base.OnKeyPress(e);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			if (Focused)
				m_dirty = true;
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			if (FireCommitOnLeave && (m_dirty || m_lastCommitted != base.Text))
			{
				m_dirty = false;
				OnCommitChange(EventArgs.Empty);
			}
		}
	}
}
