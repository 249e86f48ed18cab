/*
 * Typed getters and setters over ThemingSettings for the known keys. Each getter returns the
 * caller's default when the entry is missing, null or of another type, so a bad entry gives the
 * default instead of an exception. Setters go through the indexer and its type check. The header
 * font falls back to the Font entry first and only then to the default.
 */
using System;



using lt = BriveVik.Drawing;

namespace BriveVik.WindowlessComponents.Theming {
	public static class ThemingSettingsExtensions {

		public static float GetBorderWidth( this ThemingSettings themingSettings, float defaultValue ) {
			Object value= themingSettings[ThemingPartKeys.BorderWidth];
			// 'is float' is also false for null, so a key explicitly set to null gives
			// defaultValue.
			if ( !(value is float) ) {
				return defaultValue;
			}
			return (float)value;
		}

		public static void SetBorderWidth( this ThemingSettings themingSettings, float value ) {
			// Boxes the float, which passes the indexer's check because BorderWidth expects a
			// float.
			themingSettings[ThemingPartKeys.BorderWidth]= value;
		}

		public static lt.Color GetForeColor( this ThemingSettings themingSettings, lt.Color defaultValue ) {
			Object value= themingSettings[ThemingPartKeys.ForeColor];
			if (!( value is lt.Color ) ) {
				return defaultValue;
			}
			return (lt.Color)value;
		}

		public static void SetForeColor( this ThemingSettings themingSettings, lt.Color value ) {
			themingSettings[ThemingPartKeys.ForeColor]= value;
		}

		public static lt.Color GetBackColor( this ThemingSettings themingSettings, lt.Color defaultValue ) {
			Object value= themingSettings[ThemingPartKeys.BackColor];
			if ( !( value is lt.Color ) ) {
				return defaultValue;
			}
			return (lt.Color)value;
		}

		public static void SetBackColor( this ThemingSettings themingSettings, lt.Color value ) {
			themingSettings[ThemingPartKeys.BackColor]= value;
		}

		public static lt.Font GetFont( this ThemingSettings themingSettings, lt.Font defaultValue ) {
			Object value= themingSettings[ThemingPartKeys.Font];
			// 'as' gives null for a missing or non-font value, so ?? falls back to defaultValue.
			lt.Font font= value as lt.Font;
			return font ?? defaultValue;
		}

		public static void SetFont( this ThemingSettings themingSettings, lt.Font value ) {
			themingSettings[ThemingPartKeys.Font]= value;
		}

		public static lt.Font GetHeaderFont( this ThemingSettings themingSettings, lt.Font defaultValue ) {
			Object value= themingSettings[ThemingPartKeys.HeaderFont];
			lt.Font font= value as lt.Font;
			// A missing header font falls back to the Font entry, and only then to defaultValue.
			return font ?? GetFont(themingSettings, defaultValue);
		}

		public static void SetHeaderFont( this ThemingSettings themingSettings, lt.Font value ) {
			themingSettings[ThemingPartKeys.HeaderFont]= value;
		}
		
		/// <summary>
		/// Same pattern as the other color getters: a missing or non-color entry returns
		/// defaultValue.
		/// </summary>
		public static lt.Color GetShadowColor( this ThemingSettings themingSettings, lt.Color defaultValue ) {
			Object value= themingSettings[ThemingPartKeys.ShadowColor];
			if ( !( value is lt.Color ) ) {
				return defaultValue;
			}
			return (lt.Color)value;
		}

		public static float GetShadowWidth( this ThemingSettings themingSettings, float defaultValue ) {
			Object value= themingSettings[ThemingPartKeys.ShadowWidth];
			if ( !( value is float ) ) {
				return defaultValue;
			}
			return (float)value;
		}
	}

}
