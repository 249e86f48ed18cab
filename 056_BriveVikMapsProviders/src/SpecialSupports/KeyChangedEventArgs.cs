using System;

namespace BriveVik.Maps.Providers.SpecialSupports
{
	/// <summary>
	/// Represents a Key change event
	/// </summary>
	public class KeyChangedEventArgs : EventArgs
	{
		/// <summary>
		/// The old key
		/// </summary>
		public object OldKey;

		/// <summary>
		/// The new key
		/// </summary>
		public object NewKey;

		/// <summary>
		/// Initializes a new instance of the <see cref="KeyChangedEventArgs"/> class.
		/// </summary>
		/// <param name="oldKey">The old key.</param>
		/// <param name="newKey">The new key.</param>
		public KeyChangedEventArgs(object oldKey, object newKey)
		{
			// Both keys are public mutable fields typed as object. Handlers receive this instance
			// and may change either key.
			OldKey = oldKey;
			NewKey = newKey;
		}
	}
}
