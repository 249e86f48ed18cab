/*
 * Converts between a duration held as whole seconds and text of the form "1h 30m 15s". ConvertFrom
 * splits the text on spaces and sums hours, minutes and seconds into seconds, accepting a lone
 * integer as plain seconds. ConvertTo formats seconds back into the same three-part text.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace CYRINO.Easymap.Tours.Data
{
	class HourTypeConverter : TypeConverter
	{
		public override bool CanConvertFrom( ITypeDescriptorContext context, Type sourceType )
		{
			return sourceType == typeof( string );
		}
		public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
		{
			return destinationType == typeof( string );
		}

		public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
		{
			if (value == null || value == DBNull.Value)
				return null;

			string s = value as string;
			if (s == null)
				return null;

			// For example, "1h 30m 15s" gives 1*3600 + 30*60 + 15 = 5415. A single part is read as
			// seconds; any other part count, such as "1h 30m", returns null instead of throwing.
			var parts = s.Split( ' ' );
			if (parts.Length != 3) 
			{
				if(parts.Length==1 && Int32.TryParse( parts[0], NumberStyles.Integer, culture, out int secOnly ))
					return secOnly;

				return null;
			}
				
			// Only the unit letters at the ends of each part are trimmed and their order is not
			// checked, so the first part is always read as hours.
			var hs = parts[0].Trim( 'h', 'm', 's', ' ' );
			if (!Int32.TryParse( hs, NumberStyles.Integer, culture, out int h ))
				throw new FormatException( string.Format( Properties.Resources.FmtError, "0h 0m 0s" ) );
			var ms = parts[1].Trim( 'h', 'm', 's', ' ' );
			if(!Int32.TryParse( ms, NumberStyles.Integer, culture, out int m ))
				throw new FormatException( string.Format( Properties.Resources.FmtError, "0h 0m 0s" ) );
			var secs = parts[2].Trim( 'h', 'm', 's', ' ' );
			if(!Int32.TryParse( secs, NumberStyles.Integer, culture, out int sec ))
				throw new FormatException( string.Format( Properties.Resources.FmtError, "0h 0m 0s" ) );

			int seconds = h * 60 * 60;
			seconds += m * 60;
			seconds += sec;

			return seconds;
		}

		/// <summary>
		/// For example, 5415 becomes "1h 30m 15s"; hours come from truncated TotalHours, so 90000
		/// gives "25h 0m 0s" rather than wrapping into days. String input must be a plain integer.
		/// </summary>
		public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType )
		{
			if (value == null || value == DBNull.Value) return null;
			try
			{
				int secondsParsed = 0;

				if(value is string )
				{
					if(!Int32.TryParse( (string) value, NumberStyles.Integer, culture, out secondsParsed )) 
						throw new FormatException();
				}
				else
					secondsParsed = Convert.ToInt32( value, culture );

				var time = TimeSpan.FromSeconds( secondsParsed );
				var h = Math.Truncate( time.TotalHours );
				var m = time.Minutes;
				var s = time.Seconds;
				return string.Format( culture, "{0}h {1}m {2}s", h, m, s );
			}
			catch ( FormatException fex )
			{
				// Any FormatException, whether from an unparsable string or from Convert.ToInt32,
				// is rethrown with the resource message and the original as inner exception.
				throw new FormatException( string.Format( Properties.Resources.FmtError, Properties.Resources.NumTypeZahl ), fex );
			}
		}
	}
}
