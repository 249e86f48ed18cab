using System;

namespace BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGridInternals
{
	/// <summary>
	/// Arguments of <see cref="CommitablePropertySettingsGridPropertyChangedHandler"/>: the row whose property changed.
	/// </summary>
	internal class CommitablePropertySettingsGridPropertyChangedArgs : EventArgs
	{
		public CommitablePropertySettingsGridPropertyChangedArgs(SettingsGridItem item)
		{
			Item = item;
		}

		public SettingsGridItem Item { get; private set; }
	}
}
