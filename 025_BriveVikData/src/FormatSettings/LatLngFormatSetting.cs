/*
 * Shows LatLng values through the coordinate's own culture-aware ToString. It has no settings, so
 * Clear and LoadState do nothing and SaveState always returns an empty string.
 */
using System;
using BriveVik.Common.Spatial;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Data.FormatSettings
{
	/// <summary>
	/// Format of geographic coordinates (LatLng): shown in the coordinate's own text form for the
	/// given culture. It has no settings.
	/// </summary>
	public class LatLngFormatSetting : BaseFormatSetting
	{
		public override string Name
		{
			get { return Common.FormatSettings.FormatSettings_Resources.LatLngName; }
		}

		public override Type[] SupportedTypes
		{
			get { return new Type[] { typeof(LatLng) }; }
		}

		public override bool IsTypeSupported(Type t)
		{
			// The null check stops IsSubclassOf from being called on a null type.
			return t == typeof(LatLng) || (t != null && t.IsSubclassOf(typeof(LatLng)));
		}

		public override Type DefaultType
		{
			get { return typeof(LatLng); }
		}

		public override FormatAlignment FormatAlignment
		{
			get { return FormatAlignment.Left; }
		}

		public override string FormatString
		{
			get { return string.Empty; }
		}

		protected override string InternalFormat(object o, IFormatProvider formatProvider)
		{
			if (o == null || o == DBNull.Value)
				return null;
			LatLng ll = o as LatLng;
			if (ll != null)
				return ll.ToString(formatProvider);
			// A value of another type falls back to its plain ToString.
			return o.ToString();
		}

		public override void Clear()
		{
		}

		public override string SaveState()
		{
			return string.Empty;
		}

		public override void LoadState(string val)
		{
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
