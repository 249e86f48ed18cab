using System;

namespace BriveVik.Easymap.Aggregation.Bindings
{
	/// <summary>
	/// Enum used to define how the lock should behave when changing the key on the target.
	/// </summary>
	public enum LockKeyChangeBehaviours
	{
		/// <summary>
		/// Allow the key change.
		/// </summary>
		Allow,
		/// <summary>
		/// Forbid the key change.
		/// </summary>
		Forbid
	}
}
