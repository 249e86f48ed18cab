/*
 * Holds one color together with how many times it was counted.
 */
using System;
using System.Diagnostics;

namespace BriveVik.Drawing
{
	[DebuggerDisplay("Farbe = {Farbe}, Count = {Count}")]
	public class CombinedHistogramEntry
	{
		public Color Farbe;
		public Int32 Count;
	}
}
