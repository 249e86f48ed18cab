using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common;
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.SHP.Physical.Internal {
  /// <summary>
  /// Beschreibt ein Geodatenformat, das als OGR-Layer verfügbar ist.
  /// </summary>
  public class OgrGeoDataFormat : GenericGeoDataFormat {
    /// <summary>
    /// Turns an optional single extension into the sequence the main constructor expects; null or
    /// empty becomes an empty array.
    /// </summary>
    private static string[] ToExtensionEnum(string defaultExtension) {
      if (!string.IsNullOrEmpty(defaultExtension)) {
        return new string[] { defaultExtension };
      } else {
        return new string[0];
      }
    }


    /// <summary>
    /// Erzeugt eine neue <see cref="OgrGeoDataFormat"/> Instanz.
    /// </summary>
    public OgrGeoDataFormat(string name, string description, string ogrDriverName, string defaultExtension, uint defaultContentId, PhysicalMapCreatorDelegate physicalMapFactory, GeoFormatCapabilities capabilities = GeoFormatCapabilities.FileBasedBrowsable)
      : this(name, description, ogrDriverName, ToExtensionEnum(defaultExtension), defaultContentId, physicalMapFactory, capabilities) {
    }


    /// <summary>
    /// Erzeugt eine neue <see cref="OgrGeoDataFormat"/> Instanz.
    /// </summary>
    public OgrGeoDataFormat(string name, string description, string ogrDriverName, IEnumerable<string> extensions, uint defaultContentId, PhysicalMapCreatorDelegate physicalMapFactory, GeoFormatCapabilities capabilities = GeoFormatCapabilities.FileBasedBrowsable)
      : base(name, description, physicalMapFactory, capabilities) {

      if (extensions == null) {
        throw new ArgumentNullException(nameof(extensions));
      }

      OgrDriverName = ogrDriverName;
      // The first extension becomes the default, so order in the sequence matters.
      DefaultFileExtension = extensions.FirstOrDefault();
      DefaultContentID = defaultContentId;
      // File-based browsable formats need a default extension, so an empty sequence only works
      // when that flag is cleared.
      if (capabilities.HasFlag(GeoFormatCapabilities.FileBasedBrowsable) && string.IsNullOrEmpty(DefaultFileExtension)) {
        throw new ArgumentException("DefaultFileExtension must be specified for file-based formats.");
      }

      SupportedFileExtensions = extensions;
      AutoCreateWindowsFileFilter(extensions);

      // The browser is created lazily per request and captures this format instance.
      MapBrowserFactory = (MapBrowserCreationArgs _args) => {
        return CreateMapBrowserRawAndInititialize(
          () => {
            return new Browsing.OgrBaseBrowser(this);
          }, _args);
      };
    }


    /// <summary>
    /// Ruft den OGR Name des Geodatenformats ab.
    /// </summary>
    public string OgrDriverName { get; }

    /// <summary>
    /// Ruft die Liste der <see cref="SupportedFileExtensions"/> so auf, dass Sie als Suchfilter für den NET-Dateidialog verwendet werden kann.
    /// </summary>
    public string[] GetBrowseFilesFilter() {
      // Example: extensions ".shp" and ".dbf" give the filters "*.shp" and "*.dbf", so extensions
      // are expected to carry their leading dot.
      return SupportedFileExtensions.Select(_extension => $"*{_extension}").ToArray();
    }
  }
}
