using System;

namespace BriveVik.Common.Controls.HighDPI
{
	/// <summary>
	/// The input mode (mouse or finger) changed from <see cref="OldMode"/> to <see cref="NewMode"/>.
	/// </summary>
	public class UIInputModeChangedEventArgs : EventArgs
	{
		public UIInputModeChangedEventArgs(UIInputModes oldMode, UIInputModes newMode)
		{
			OldMode = oldMode;
			NewMode = newMode;
		}

		public UIInputModes OldMode { get; private set; }

		public UIInputModes NewMode { get; private set; }
	}
}
