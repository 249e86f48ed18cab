/*
 * Forwards progress reports to one ListEntry and resets its progress to zero on creation.
 */
using System;

namespace MapManager.Model
{
	class Progress : IProgress<ProgressEntry>
	{
		private ListEntry Entry;

		private int _LastValue = 0;

		public Progress(ListEntry entry)
		{
			this.Entry = entry;
			this.Entry.Progress = 0;
		}

		public void Report(ProgressEntry value)
		{
			// Progress is written only when the value changes, which spares redundant change
			// events; Status is written only when given.
			if (_LastValue != value.Value)
			{
				Entry.Progress = value.Value;
			}
			if (value.Status != null)
			{
				Entry.Status = value.Status;
			}
			_LastValue = value.Value;
		}
	}
}
