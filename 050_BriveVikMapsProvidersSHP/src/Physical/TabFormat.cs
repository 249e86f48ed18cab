using System.Text;
using BriveVik.Maps.Providers.Creation;
using BriveVik.Maps.Providers.SHP.Physical.Creation;
using BriveVik.Maps.Providers.SHP.Physical.Internal;

namespace BriveVik.Maps.Providers.SHP.Physical
{
	/// <summary>
	/// Info über ein Geo-Datenformat
	/// </summary>
	public class TabFormat : OgrGeoDataFormat
	{
		/// <summary>
		/// Darstellbarkeit von TAB-Inhalten, normalerweise nicht benutzt.
		/// </summary>
		public const int GEOLEVEL_MAPINFO = 80;

		/// <summary>
		/// Protected rather than private, unlike the other formats, so it can be subclassed.
		/// </summary>
		protected TabFormat() : base("TAB", 
			Resources.TABDateien,
			"Mapinfo File",
			".tab",
			GEOLEVEL_MAPINFO,
			_args => GenericGeoDataFormat.CreatePhysicalMapRawAndInititialize(() => new TabPhysicalMap(), _args),
			GeoFormatCapabilities.MapCreation
			| GeoFormatCapabilities.SingleLayer)
		{
			MapCreatorFactory = GetTabMapCreator;
		}

		private IPhysicalMapCreator GetTabMapCreator(MapCreatorCreationArgs args)
		{
			// The creator offers an encoding choice and defaults to Windows-1252.
			var mapCreator = new GenericPhysicalMapCreator(Instance);
			mapCreator.ShowEncoding = true;
			mapCreator.EncodingName = Encoding.GetEncoding(1252 /*ANSI*/).HeaderName;

			mapCreator.ServiceProvider = args.ServiceProvider;
			return mapCreator;
		}

		///<summary>Gets a ready to user instance of the tab format</summary>
		///<value>User The TabFormat read to use instance.</value>
		public static TabFormat Instance { get;  } = new TabFormat();
	}

}
