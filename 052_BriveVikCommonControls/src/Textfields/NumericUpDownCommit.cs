using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Textfields
{
	/// <summary>
	/// Numeric field that reports a finished edit through <see cref="CommitChange"/>: on Enter,
	/// on a click of the arrows, and when focus leaves after a change.
	/// </summary>
	public class NumericUpDownCommit : NumericUpDown
	{
		private decimal m_lastCommitted;

		public NumericUpDownCommit()
		{
			m_lastCommitted = Value;
		}

		public event NumericUpDownCommitChangeEventHandler CommitChange;

		protected virtual void OnCommitChange(NumericUpDownCommitChangeEventArgs e)
		{
			m_lastCommitted = Value;
			if (CommitChange != null)
				CommitChange(this, e);
		}

		/// <summary>
		/// Commits the current value now.
		/// </summary>
		public void Commit()
		{
			ValidateEditText();
			OnCommitChange(new NumericUpDownCommitChangeEventArgs(NumericUpDownCommitReasons.ForcedProgrammatically));
		}

		public override void UpButton()
		{
			base.UpButton();
			OnCommitChange(new NumericUpDownCommitChangeEventArgs(NumericUpDownCommitReasons.UpDownClicked));
		}

		public override void DownButton()
		{
			base.DownButton();
			OnCommitChange(new NumericUpDownCommitChangeEventArgs(NumericUpDownCommitReasons.UpDownClicked));
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.KeyCode == Keys.Enter)
			{
				ValidateEditText();
				e.Handled = true;
				e.SuppressKeyPress = true;
				OnCommitChange(new NumericUpDownCommitChangeEventArgs(NumericUpDownCommitReasons.ReturnPressed));
			}
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			ValidateEditText();
			if (Value != m_lastCommitted)
				OnCommitChange(new NumericUpDownCommitChangeEventArgs(NumericUpDownCommitReasons.LeaveControl));
		}
	}
}
