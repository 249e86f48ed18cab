/*
 * Event data carrying a label's previous and new text for handlers that react to a label change.
 */
using System;

namespace BriveVik.Maps.Providers.MELRANIA.Winforms.PropertyPageEditors.SurrogateMelraniaObjects.Helper
{
	public class LabelChangedEventArgs : EventArgs
	{
		public string OldLabel;
		public string NewLabel;

		public LabelChangedEventArgs(string oldLabel, string newLabel)
		{
			OldLabel = oldLabel;
			NewLabel = newLabel;
		}
	}
}
