using System;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends
{
	/// <summary>
	/// Raised by an <see cref="ILegendDescriptionSource"/> when its description has changed and
	/// the legends bound to it have to be rebuilt.
	/// </summary>
	public class LegendDescriptionChangedArgs : EventArgs
	{
		public LegendDescriptionChangedArgs()
		{
		}
	}
}
