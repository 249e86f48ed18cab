namespace BriveVik.Maps.Providers.SpecialSupports
{
	/// <summary>
	/// Optional settings when trying to find a suitable place for a text.
	/// </summary>
	public class PlacementOptions
	{
		/// <summary>
		/// Gets or sets a value indicating whether the placement may be outside the clipping rectangle and where it intersects the clipping rectangle. In this case no ordinary collision detection is performed.
		/// </summary>
		/// <value>
		/// <c>true</c> if [allow move outside]; otherwise, <c>false</c>.
		/// </value>
		public bool AllowMoveOutside { get; set; }
	}
}
