/*
 * Event data for a numeric up-down commit, holding the reason passed in, which can still be
 * changed afterward.
 */
using System;

namespace BriveVik.Common.Controls.Textfields
{
	public class NumericUpDownCommitChangeEventArgs : EventArgs
	{
		public NumericUpDownCommitChangeEventArgs(NumericUpDownCommitReasons reason)
		{
			CommitReason = reason;
		}

		public NumericUpDownCommitReasons CommitReason { get; set; }
	}
}
