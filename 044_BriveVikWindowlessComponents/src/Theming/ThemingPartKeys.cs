/*
 * Names the string keys for theme settings and maps each key to the value type it must hold:
 * fonts, colors, or floats for widths and line spacing. ThemingSettings uses this map to check the
 * type of every value it stores.
 */
using System;



using lt = BriveVik.Drawing;

namespace BriveVik.WindowlessComponents.Theming
{
	public class ThemingPartKeys {

		public const string Font= "Font";
		public const string HeaderFont= "HeaderFont";
		public const string ForeColor= "ForeColor";
		public const string BackColor= "BackColor";
		public const string ShadowColor= "ShadowColor";
		public const string BorderWidth= "BorderWidth";
		public const string ShadowWidth= "ShadowWidth";
		public const string LineHeight= "LineHeight";
		public const string LineSpacing= "LineSpacing";
	}

	public static class ThemingPartKeysExtensions {
		public static Type GetExpectedValueType( string themingPartKey ) {
			switch ( themingPartKey ) {
				
			case ThemingPartKeys.Font:
			case ThemingPartKeys.HeaderFont:
				return typeof( lt.Font );
				
			case ThemingPartKeys.ForeColor:
			case ThemingPartKeys.BackColor:
			case ThemingPartKeys.ShadowColor:
				return typeof( lt.Color );

			case ThemingPartKeys.LineHeight:
			case ThemingPartKeys.ShadowWidth:
			case ThemingPartKeys.BorderWidth:
			case ThemingPartKeys.LineSpacing:
				return typeof( float );
				
			// An unknown key gives null, which ThemingSettings treats as no type to check.
			default:
				return null;
			}
		}

		

	}
}
