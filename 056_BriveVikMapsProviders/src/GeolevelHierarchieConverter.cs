using BriveVik.Common.TypeConverter;
using System;
using System.Linq;

namespace BriveVik.Maps.Providers
{
	/// <summary>
	/// Converter für Geohierarchie, die die technische ID und den Klartext anzeigt.
	/// </summary>
	public class GeolevelHierarchieConverter : KlartextTypeConverter
	{
		private static String[] GetTexts()
		{
			// Each text shows the ID followed by its description, in the same order as GetValues
			// so that texts and values line up.
			return GetValues().Select(v => String.Format("{0} {1}", v, Geolevels.Instance.GetHierarchyDescription((UInt32)v))).ToArray();
		}

		private static Object[] GetValues()
		{
			return Geolevels.Instance.GetHierarchieIDs().Cast<Object>().ToArray();
		}

		public GeolevelHierarchieConverter() : base(GetValues(), GetTexts())
		{
		}
	}
}
