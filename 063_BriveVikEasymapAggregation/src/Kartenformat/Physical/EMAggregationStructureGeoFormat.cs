/*
 * Defines a single shared geo data format for stored aggregation structures. The base constructor
 * gets the format ID that AggregationStructurePhysicalLayer uses, a display name, and the
 * capabilities to open and to create. It also gets a factory that builds and initializes an
 * EMAggregationStructurePhysicalMap from the arguments it receives.
 */
using BriveVik.Easymap.Aggregation.Kartenformat.Physical.Browser;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Kartenformat.Physical
{
   public class EMAggregationStructureGeoFormat : GenericGeoDataFormat
   {
      public static EMAggregationStructureGeoFormat Instance { get; } = new EMAggregationStructureGeoFormat();

      private EMAggregationStructureGeoFormat()
         : base(AggregationStructurePhysicalLayer.FormatId,
              "Gespeicherte Gebietsorganisationen",
              _args => CreatePhysicalMapRawAndInititialize(() => new EMAggregationStructurePhysicalMap(), _args),
            GeoFormatCapabilities.OpenExisting | GeoFormatCapabilities.CreateNew)
      {
         DefaultFileExtension = ".refx2";
				// Browsers are produced the same way: each call builds a fresh
				// EMAggregationStructureBrowser and initializes it with the supplied arguments.
				MapBrowserFactory = _args => CreateMapBrowserRawAndInititialize(() => new EMAggregationStructureBrowser(), _args);
      }
   }
}
