/*
 * Declares a public class with no members.
 */
using System.Drawing.Imaging;
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;

namespace BriveVik.GDI.Interop
{
	public class TransparentBlitter
	{
	}
}
