/*
 * Maps a dropped or pasted file name to the element factory for its content: an image, plain text,
 * rich text or a geographic layer. The first "FileNameW" entry is passed through ResolveShortcut,
 * and its lowercased extension picks the branch. Extensions that are not listed are still accepted
 * when PhysicalMapFactory finds a map provider for the file, and that check uses ServiceProvider.
 * The static helpers return null on any failure, so callers read null as "cannot insert".
 * Geographic layers are found by browsing the file's folder and matching the browse results
 * against the file name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Threading.Tasks;

using System.Windows.Forms;

using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Text;
using BriveVik.Drawing.Winforms;

using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;
using Clipboard = BriveVik.WindowlessComponents.Special.Special.Clipboard;

using BriveVik.Easymap.Controls;

using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.App.Factories.WindowlessComponents;

using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Browsing;

using BriveVik.Common.Logging;
using BriveVik.Maps.Providers.Properties;
using AssemblyGlobalProperties = BriveVik.Maps.Providers.AssemblyGlobalProperties;

namespace BriveVik.Easymap.App.ClipboardFormats
{
	public class FilenameClipboardFormat : Clipboard.IClipboardFormat, IServiceProviderSite
	{
		public FilenameClipboardFormat()
		{
		}

		public IServiceProvider ServiceProvider { get; set; }

		/// <summary>
		/// Resolves the name through a static Resolve method found by reflection on a type loaded
		/// by name. If the type or method is missing, or the call throws, the name comes back
		/// unchanged.
		/// </summary>
		static string ResolveShortcut(string filename)
		{
			try
			{
				Type t = Type.GetType("BriveVik.BrinoVik.MFileShortcut,BriveVik.BrinoVik");
				System.Reflection.MethodInfo mi = t.GetMethod("Resolve");
				string result = (string)mi.Invoke(null, new object[] { filename });
				return result;
			}
			catch
			{
				return filename;
			}
		}

		/// <summary>
		/// Returns null when there is no data, the list is empty, the first name is empty, the
		/// resolved name is empty or the name has no extension; otherwise "C:\Maps\Area.SHP" gives
		/// ".shp".
		/// </summary>
		string GetExtFormDataObject(IDataObject obj)
		{
			string[] data = (string[])obj.GetData("FileNameW");
			if (data != null && data.GetLength(0) > 0 && !String.IsNullOrEmpty(data[0]))
			{
				string fn = ResolveShortcut(data[0]);
				if (String.IsNullOrEmpty(fn))
					return null;

				string ext = Path.GetExtension(fn);
				if (String.IsNullOrEmpty(ext))
					return null;

				ext = ext.ToLowerInvariant();
				return ext;
			}

			return null;
		}

		/// <summary>
		/// Unlike GetExtFormDataObject, an empty first entry is still passed to ResolveShortcut.
		/// </summary>
		string GetFilenameFromDataObject(IDataObject obj)
		{
			string[] data = (string[])obj.GetData("FileNameW");
			if (data != null && data.GetLength(0) > 0)
			{
				string fn = ResolveShortcut(data[0]);
				return fn;
			}

			return null;
		}

		#region IClipboardFormat Members

		public string GetFormatDescription(string Format, IDataObject obj)
		{
			string ext = GetExtFormDataObject(obj);

			// A null extension matches no case, so the description is null.
			switch (ext)
			{
					// bitmaps
				case ".gif":
				case ".bmp":
				case ".jpg":
				case ".png":
				case ".emf":
				case ".tif":
				case ".svg":
				case ".jpeg":
				case ".tiff":
					return Properties.Resources.Bilddatei;

					// texts
				case ".txt":
					return Properties.Resources.Textdatei;

				case ".rtf":
					return Properties.Resources.RichtextDatei;

					// geolayers
				case ".tab":
				case ".shp":
				case ".melrania":
				case ".dik":
                // ".kml" has a description here but is missing from the lists in FormatSupported
                // and GetFactory, so a KML file is accepted only through the map-provider check in
                // their default branches.
                case ".kml":
                case ".refx":
                case ".refx2":
                    return Properties.Resources.Kartengrundlage;
			}

			return null;
		}

		/// <summary>
		/// Asks the map factory whether any provider recognizes the resolved file; this is the
		/// fallback for extensions that are not listed.
		/// </summary>
		bool IsSupportedPhysicalMap(IDataObject obj)
		{
			string filename = GetFilenameFromDataObject(obj);
			bool result = filename != null && PhysicalMapFactory.GetProviderFromFilename(this.ServiceProvider, filename) != null;
			return result;
		}

		public bool FormatSupported(string Format, IDataObject obj)
		{
			if (Format == "FileNameW")
			{
				string ext = GetExtFormDataObject(obj);

				switch (ext)
				{
					case ".gif":
					case ".bmp":
					case ".jpg":
					case ".tif":
					case ".txt":
					case ".tab":
					case ".png":
					case ".emf":
					case ".rtf":
					case ".melrania":
					case ".dik":
					case ".shp":
					case ".svg":
					case ".jpeg":
					case ".tiff":
                    case ".refx":
                    case ".refx2":
                        return true;

					// A null extension also lands here, so a file without an extension is accepted
					// when a map provider claims it.
					default:
						if (IsSupportedPhysicalMap(obj))
							return true;
						else
							break;
				}
			}
			return false;
		}

		public ElementFactory GetFactory(IDataObject obj, string Format)
		{
			if (!FormatSupported(Format, obj))
				return null;

			string ext = GetExtFormDataObject(obj);
			switch (ext)
			{
					// images
				case ".gif":
				case ".bmp":
				case ".jpg":
				case ".png":
				case ".emf":
				case ".tif":
				case ".svg":
				case ".jpeg":
				case ".tiff":
					return GetImageElementFactoryForFile(GetFilenameFromDataObject(obj));

					// texts
				case ".txt":
					return GetTextElementFactoryForFile(GetFilenameFromDataObject(obj));

				case ".rtf":
					return GetRTFTextElementFactoryForFile(GetFilenameFromDataObject(obj));

					// geolayers
				case ".tab":
				case ".shp":
				case ".melrania":
				case ".dik":
                case ".refx":
                case ".refx2":
                    // For the listed geolayer extensions the factory can still be null, for
                    // example when browsing the folder finds no matching entry.
                    return GetGeographicLayerFactoryForFile(this.ServiceProvider, GetFilenameFromDataObject(obj));

				default:
					if (IsSupportedPhysicalMap(obj))
						return GetGeographicLayerFactoryForFile(this.ServiceProvider, GetFilenameFromDataObject(obj));
					break;
			}

			return null;
		}

		public static ElementFactory GetImageElementFactoryForFile(string filename)
		{
			if (String.IsNullOrEmpty(filename))
				return null;

			try
			{
				// Loads the image and disposes it at once, only to prove that the file reads as an
				// image; the factory receives the path, not the loaded image.
				using (WFImage.FromFile(filename))
				{
				}
				Factories.WindowlessComponents.ImageFactory imgFactory = new Factories.WindowlessComponents.ImageFactory();
				imgFactory.AddPropertySetter("ImageSource", filename);
				return imgFactory;
			}
			catch (Exception)
			{
				return null;
			}
		}

		public static ElementFactory GetTextElementFactoryForFile(string filename)
		{
			if (String.IsNullOrEmpty(filename))
				return null;

			try
			{
				String line;
				// Reads the whole file with the system default encoding, which a byte-order mark
				// overrides.
				using (StreamReader sr = new StreamReader(filename, System.Text.Encoding.Default, true))
				{
					line = sr.ReadToEnd();
				}
				TextFactory txtFactory = new TextFactory();
				txtFactory.AddPropertySetter("Text", line);
				return txtFactory;
			}
			catch (Exception)
			{
				return null;
			}
		}

		public static ElementFactory GetRTFTextElementFactoryForFile(string filename)
		{
			if (String.IsNullOrEmpty(filename))
				return null;

			try
			{
				// The file content is passed on as the RTF text without changes.
				string content = File.ReadAllText(filename, System.Text.Encoding.Default);
				RTFTextFactory rtfTextFactory = new RTFTextFactory();
				rtfTextFactory.AddPropertySetter("RTFText", content);
				return rtfTextFactory;
			}
			catch (Exception)
			{
				return null;
			}
		}

		public static ElementFactory GetGeographicLayerFactoryForFile(IServiceProvider serviceProvider, string filename)
		{
			if (String.IsNullOrEmpty(filename))
				return null;

			string providerName = PhysicalMapFactory.GetProviderNameFromFilename(serviceProvider, filename);
			if (providerName == null)
				return null;

			// Both the provider name and its data format must resolve; otherwise no browser can be
			// created and null is returned.
			IGeoDataFormat geoDataFormat = PhysicalMapFactory.GetGeoDataFormat(providerName);
			if (geoDataFormat == null)
				return null;

			String dirName = Path.GetDirectoryName(filename);

			EMGeographicLayerFactory result = null;

			// Each handler call adds its second argument and then all entries of its third to
			// browseResults.
			using (SqLiteBrowseContext sqLiteBrowseContext = new SqLiteBrowseContext())
			{
				List<BrowseResult> browseResults = new List<BrowseResult>();
				sqLiteBrowseContext.BrowseResultHandler = (s,m,l) => { browseResults.Add(m); browseResults.AddRange(l); };

				using (IPhysicalMapBrowser browser = geoDataFormat.CreateMapBrowser(new MapBrowserCreationArgs(serviceProvider)))
					if (browser != null)
						browser.BrowseAsync(dirName, sqLiteBrowseContext).WaitModal();

				foreach (BrowseResult browseResult in browseResults)
					if (filename.Equals(browseResult.filename, StringComparison.InvariantCultureIgnoreCase) && (browseResult.type != BrowseResultType.Directory))
					{
						if (browseResult.customFactory != null)
						{
							// A result may name its own factory type, which is created through its
							// parameterless constructor.
							result = Activator.CreateInstance(browseResult.customFactory) as EMGeographicLayerFactory;
						}
						else
						{
							result = new EMGeographicLayerFactory();
						}
                        
                        // When extended editing is both allowed and in use, reprojection is turned
                        // off for this layer.
                        if (AssemblyGlobalProperties.AllowExtendedEditing() && AssemblyGlobalProperties.UseExtendedEditing)
                            result.AllowReprojectLayers = false;

						string connectionString = browseResult.connectionString;
                        // Appends an area-layer option to the browse result's connection string;
                        // the choice depends only on whether extended editing is allowed.
                        if (AssemblyGlobalProperties.AllowExtendedEditing())
                            connectionString += ";AreaLayers=IncludeAggregateWithoutBorders";
                        else
						    connectionString += ";AreaLayers=IncludeAggregateTextsAndSymbols";

						result.ConnectionString = connectionString;
						// Marks the factory as coming from an external drop.
						result.IsExternalDragDrop = true;
					}
			}

			return result;
		}

		#endregion
	}
}
