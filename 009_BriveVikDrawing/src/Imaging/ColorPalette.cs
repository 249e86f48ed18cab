/*
 * Holds an array of palette colors plus an integer of flags. The parameterless constructor creates
 * a one-entry array.
 */
using System;

namespace BriveVik.Drawing.Imaging
{
	/// <summary>
	/// Pure memory container without any additional functionality
	/// </summary>
	public sealed class ColorPalette
	{
		public Color[] Entries { get; set; }

		public int Flags { get; set; }

		public ColorPalette()
		{
			Entries = new Color[1];
		}

		public ColorPalette(int count)
		{
			Entries = new Color[count];
		}

		public ColorPalette(Color[] entries)
		{
			// The array is new, so replacing elements in the caller's array later does not change
			// Entries.
			Entries = new Color[entries.Length];
			for (int i = 0; i < entries.Length; ++i)
			{
				Entries[i] = entries[i];
			}
		}
	}
}
