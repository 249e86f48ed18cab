using System;

namespace BriveVik.Maps.Providers.SpecialSupports
{
	/// <summary>
	/// Marks a property in a VisualLayoutPart, so this property will be transferred in a <see cref="LayoutTransferModes.SynchronizeLayoutParts"/> action.
	/// </summary>
	public class LayoutPropertyAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LayoutPropertyAttribute"/> class.
		/// </summary>
		public LayoutPropertyAttribute()
		{
		}
	}
}
