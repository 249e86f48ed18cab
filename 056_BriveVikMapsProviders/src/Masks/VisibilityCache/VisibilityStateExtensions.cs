using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.Masks.VisibilityCache
{
	/// <summary>	Extension methods for <see cref="VisibilityState"/>.	</summary>
	public static class VisibilityStateExtensions
	{
		/// <summary>	Converts to a boolean.	</summary>
		/// <param name="vs"> The <see cref="VisibilityState"/> to convert. </param>
		/// <returns>	vs as a bool.	</returns>
		public static bool ToBoolean(this VisibilityState vs)
		{
			// Unknown maps to false, the same as False.
			return vs == VisibilityState.True;
		}

		/// <summary>	Converts to a visibilityState.	</summary>
		/// <param name="b"> The bool to convert. </param>
		/// <returns>	b as a VisibilityState.	</returns>
		public static VisibilityState ToVisibilityState(this bool b)
		{
			// Never yields Unknown.
			return b ? VisibilityState.True : VisibilityState.False;
		}
	}
}
