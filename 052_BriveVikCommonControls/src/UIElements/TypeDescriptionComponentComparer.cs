/*
 * Orders components by their category path first and then by caption, using a descriptor to look
 * up each component's categories. Category order is kept in orderedCats. PrepareComparison seeds
 * it in encounter order, and comparisons extend it as they meet unknown categories. The instance
 * therefore keeps state between calls, and a sequence should be prepared before sorting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.UIElements;
using BriveVik.Drawing;

namespace BriveVik.Common.Controls.UIElements
{
	public class TypeDescriptionComponentComparer : IComparer<ILTComponent>
	{
		private UITypeDescriptor m_Descriptor = UITypeDescriptor.Default;


		public TypeDescriptionComponentComparer() { }

		public TypeDescriptionComponentComparer(UITypeDescriptor descriptor)
			: this()
		{
			if (descriptor == null)
				throw new ArgumentNullException();
			this.Descriptor = descriptor;
		}

		public UITypeDescriptor Descriptor
		{
			get { return m_Descriptor; }
			set { m_Descriptor = value; }
		}

		List<string> orderedCats = new List<string>();

		/// <summary>
		/// Known categories compare by list position. An unknown one is placed relative to the
		/// other and the result is -1. With both unknown, cat1 and then cat2 are appended. With
		/// only cat1 unknown it is inserted at cat2's position: list [A, B] and (C, B) gives [A, C,
		/// B].
		/// </summary>
		private int CompareCategories(string cat1, string cat2)
		{
			if (string.Compare(cat1, cat2) == 0)
				return 0;
			var index1 = orderedCats.IndexOf(cat1);
			var index2 = orderedCats.IndexOf(cat2);
			if (index1 >= 0 && index2 >= 0)
				return index1.CompareTo(index2);
			if (index1 < 0 && index2 < 0)
			{
				orderedCats.Add(cat1);
				orderedCats.Add(cat2);
				return -1;
			}
			if (index1 < 0)
			{
				orderedCats.Insert(index2, cat1);
				return -1;
			}
			if (index2 < 0)
			{
				orderedCats.Add(cat2);
				return -1;
			}
			return -1;
		}

		public void PrepareComparison(IEnumerable<ILTComponent> preserveOrder)
		{
			foreach (ILTComponent item in preserveOrder)
			{
				var desc = Descriptor.GetTypeDescription(item);
				// Only the first category's caption is recorded, and only when it is non-empty and
				// not already listed.
				if (desc != null && desc.Categories.Count > 0 && !String.IsNullOrEmpty(desc.Categories[0].Caption) && !orderedCats.Contains(desc.Categories[0].Caption))
					orderedCats.Add(desc.Categories[0].Caption);
			}
		}

		/// <summary>
		/// Nulls and components without a description sort first. Otherwise the first category
		/// level where the two differ decides the order, and when they match along the shared
		/// depth, captions decide.
		/// </summary>
		public int Compare(ILTComponent x, ILTComponent y)
		{
			if (x == null && y == null)
				return 0;
			if (x == null)
				return -1;
			if (y == null)
				return 1;
			var descX = Descriptor.GetTypeDescription(x);
			var descY = Descriptor.GetTypeDescription(y);
			if (descX == null && descY == null)
				return String.Compare(x.Caption, y.Caption);
			if (descX == null)
				return -1;
			if (descY == null)
				return 1;

			for (int i = 0; i < Math.Min(descX.Categories.Count, descY.Categories.Count); i++)
			{
				if (descX.Categories[i] != descY.Categories[i])
				{
					var comp2 = CompareCategories(descX.Categories[i].Caption, descY.Categories[i].Caption);
					if (comp2 != 0)
						return comp2;
				}
			}
			return String.Compare(x.Caption, y.Caption);
		}
	}
}
