/*
 * Combinable style bits with Default as 0; for example, Modified | Disabled equals 5.
 */
using BriveVik.Common.UIElements;
using System;

namespace BriveVik.Common.Controls.PropertyEditors
{
	[Flags]
	public enum DisplayStyles
	{
		Default = 0,
		Modified = 1,
		Focussed = 2,
		Disabled = 4
	}
}
