using System;
using BriveVik.Projection;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents.Special.Predefined.Raster.TileSystem;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster.Commands.OGC
{
	public static class HtmlEncoderHelper
	{
		/// <summary>
		/// Percent-escapes the value, including ':', '.', '/' and '?', so that a value such as
		/// "a:b.c" becomes "a%3Ab%2Ec".
		/// </summary>
		public static string HtmlEncodeParam (string s)
		{
			string r = Uri.EscapeDataString (s);
			r = r.Replace (":", "%3A");
			r = r.Replace (".", "%2E");
			r = r.Replace ("/", "%2F");
			r = r.Replace ("?", "%3F");
			return r;
		}
	}
}
