/*
 * Combinable brush-kind flags; AllBrushes (0xffff) sets all four defined bits and more.
 */
using System;

namespace BriveVik.Common.Controls.TypeEditors.Forms
{
	[Flags()]
	public enum BrushEditFormParts
	{
		SolidBrushes = 0x0001,
		HatchBrushes = 0x0002,
		LinearGradientBrushes = 0x04,
		TextureBrushes = 0x08,

		AllBrushes = 0xffff
	}
}
