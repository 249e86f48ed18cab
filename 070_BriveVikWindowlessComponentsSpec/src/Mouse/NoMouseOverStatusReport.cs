using System;

namespace BriveVik.WindowlessComponents.Special.Mouse
{
	/// <summary>
	/// Components of a type marked with this attribute are not reported in the status bar while
	/// the mouse is over them.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public class NoMouseOverStatusReport : Attribute
	{
	}
}
