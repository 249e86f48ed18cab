using System;
using BriveVik.Maps.Layout.Styles;


namespace BriveVik.Maps.Providers.SpecialSupports
{
	/// <summary>
	/// EventArgs for the StylesChanged and StylesChanging event
	/// </summary>
	public class ScaleDependentStylesChangedArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ScaleDependentStylesChangedArgs"/> class.
		/// </summary>
		/// <param name="reason">The reason.</param>
		public ScaleDependentStylesChangedArgs(ScaleDependentStylesChangedArgsReason reason)
		{
			// This stores the given reason. The public setter lets a handler replace it
			// afterwards.
			Reason = reason;
		}

		/// <summary>
		/// Reason
		/// </summary>
		public ScaleDependentStylesChangedArgsReason Reason { get; set; }
	}
}
