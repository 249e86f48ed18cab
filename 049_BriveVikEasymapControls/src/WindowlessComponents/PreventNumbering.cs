/*
 * A marker attribute with no data; only its presence on a class counts.
 */
using System;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
	public class PreventNumbering : Attribute
	{
		public PreventNumbering()
		{ }
	}
}
