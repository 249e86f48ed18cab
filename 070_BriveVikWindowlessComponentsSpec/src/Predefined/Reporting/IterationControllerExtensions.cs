/*
 * Flattens a tree of iteration controllers into one sequence: each controller comes first, then,
 * for a combined controller, the whole outer subtree and after it the whole inner subtree.
 */
using System.Collections.Generic;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	public static class IterationControllerExtensions
	{
		public static IEnumerable<IIterationController> GetRecursive(this IIterationController root)
		{
			yield return root;

			// Any controller that is not a combined one is a leaf and ends its branch here.
			var combined = root as CombinedIterationController;
			if (combined == null)
				yield break;

			foreach (var i in GetRecursive(combined.OuterController))
			{
				yield return i;
			}
			foreach (var i in GetRecursive(combined.InnerController))
			{
				yield return i;
			}
		}
	}
}
