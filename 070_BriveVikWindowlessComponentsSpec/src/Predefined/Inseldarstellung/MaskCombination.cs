/*
 * Merges a new mask into an existing one according to a MaskAlterOp.
 */
using System;
using BriveVik.Maps.Providers.Masks;

namespace BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung
{
   
	/// <summary>
	/// Kombination von Masken
	/// </summary>
	public static class MaskCombination
	{
		#region Combining Masks

		/// <summary>
		/// Kombination zweier Masken
		/// </summary>
		public static IMask CombineMask(IMask alt, IMask neu, MaskAlterOp alterOp)
		{
			// None clears the mask (null), and Set or a missing existing mask takes neu as is.
			// Join, Intersect and Exclude work on a clone of alt, and any other op throws
			// ArgumentException.
			if(alterOp == MaskAlterOp.None) return null;
			if(alterOp == MaskAlterOp.Set || alt == null) return neu;
			if(alterOp == MaskAlterOp.Join)
			{
				IMask kopie = (IMask)((System.ICloneable)alt).Clone();
				return kopie.UnionWith(neu);
			}
			if(alterOp == MaskAlterOp.Intersect)
			{
				IMask kopie = (IMask)((System.ICloneable)alt).Clone();
				return kopie.IntersectWith(neu);
			}
			if(alterOp == MaskAlterOp.Exclude)
			{
				IMask kopie = (IMask)((System.ICloneable)alt).Clone();
				return kopie.Exclude(neu);
			}
			
			throw new ArgumentException();
		}

		#endregion
	}
}
