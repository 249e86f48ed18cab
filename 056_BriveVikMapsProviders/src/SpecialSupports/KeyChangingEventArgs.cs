namespace BriveVik.Maps.Providers.SpecialSupports
{
	/// <summary>
	/// Represents a Key change event arg.
	/// </summary>
	public class KeyChangingEventArgs : KeyChangedEventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="KeyChangingEventArgs"/> class.
		/// </summary>
		/// <param name="oldKey">The old key.</param>
		/// <param name="newKey">The new key.</param>
		public KeyChangingEventArgs(object oldKey, object newKey)
			: base(oldKey, newKey)
		{
			// Cancel starts as false, so the change goes ahead unless some handler sets it. A
			// handler that sets Cancel may also fill ReasonForCancellation, which otherwise stays
			// null.
			Cancel = false;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="KeyChangingEventArgs"/> should cancel the event
		/// </summary>
		/// <value>
		/// <c>true</c> if cancel; otherwise, <c>false</c>.
		/// </value>
		public bool Cancel { get; set; }

		/// <summary>
		/// Gets or sets the reason for cancellation. Can be NULL.
		/// </summary>
		/// <value>
		/// The reason for cancellation.
		/// </value>
		public string ReasonForCancellation { get; set; }
	}
}
