/*
 * Property-grid model for a GeoTIFF category. The static constructor registers the type with the
 * property description provider, and a change of HierarchyID resets both descriptions to the
 * Geolevels text for the new id.
 */
using System.ComponentModel;

using BriveVik.Common.PropertyGrid;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.App.Diagnostics.Commands.Minitools
{
	internal class GeoTiffSettings
	{
		static GeoTiffSettings()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(GeoTiffSettings));
		}

		[LTProperty("Hierarchie", Order = 1)]
		[TypeConverter(typeof(GeolevelHierarchieConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public uint HierarchyID
		{
			get
			{
				return _HierarchyID;
			}
			set
			{
				// Assigning the current value leaves the descriptions untouched.
				if (_HierarchyID == value)
				{
					return;
				}
				_HierarchyID = value;
				HierarchyDescriptionDe = Geolevels.Instance.GetHierarchyDescription(_HierarchyID);
				// The English text is set to the same Geolevels description as the German one.
				HierarchyDescriptionEn = HierarchyDescriptionDe;
			}
		}

		[LTProperty("Hierarchiebeschreibung deutsch", Order = 2)]
		public string HierarchyDescriptionDe { get; set; }

		[LTProperty("Hierarchiebeschreibung englisch", Order = 3)]
		public string HierarchyDescriptionEn { get; set; }

		private uint _HierarchyID;
	}
}
