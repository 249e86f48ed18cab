/*
 * Displays a georeferenced TIFF image as a map component. Setting Filename reads the file's
 * georeference through the GDAL wrapper, loads the pixels into a TiffEx held by the base image
 * class, and then updates position and drawing. The projection comes from ModifiedProjection
 * first, then from the file itself, then from a guess based on the bounds; the load fails if none
 * of these gives one. The base class reads the projection, bounds, draw mode, transparency remap
 * and transparency check through the members overridden here. A cached transparency flag is
 * cleared whenever the file or the transparency color changes.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Controls.FileDialogs;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.Graphics;
using BriveVik.Common.Help;
using BriveVik.Common.Interfaces;
using BriveVik.Common.IO;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Serialization;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.ControlUI.InseldarstellungCommandManager;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.Commands;
using BriveVik.Easymap.Controls.WindowlessComponents.Interfaces;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Helper;
using BriveVik.Maps.Providers;
using BriveVik.OGRWrapper;
using BriveVik.OGRWrapper.GeoTiff;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;

namespace BriveVik.WindowlessComponents.Special.GeoTiff
{
	/// <summary>
	/// Image class for showing georeferenced images (geotiff)
	/// </summary>
	[DefaultResourceClass(typeof(GeoTiff_Resources))]
	[LTHelp("GeoTiff")]
	public class GeoTiff : GeoreferencedImage, IIconProvider, IExternalResourceDependent, IVisibilityGroup
	{
		/// <summary>
		/// Bounds of the image in its own projection, taken from the wrapper's GeographicBounds and
		/// paired with m_imageSpatialReference in ImageOriginalProjBounds.
		/// </summary>
		private RectangleF m_frtImageProjectionBounds;
		/// <summary>
		/// Color.Transparent also marks "no remap": GetImageAttributes skips remapping while the
		/// transparency color equals it.
		/// </summary>
		private static readonly Color DefaultTransparencyColor = Color.Transparent;
		private Color m_transparencyColor = Color.Transparent;
		/// <summary>
		/// Set only by InitGeoref after a projection is found, so it stays null until the first
		/// successful read.
		/// </summary>
		private SpatialReference m_imageSpatialReference;
		protected bool m_bSerializeImage = false;

		/// <summary>
		/// Runs once per type; calls the shared Initializer, then registers GeoTiff with
		/// LtPropertySpecTypeDescriptionProvider.
		/// </summary>
		static GeoTiff()
		{
			Initializer.Initialize();
			LtPropertySpecTypeDescriptionProvider.Register(typeof(GeoTiff));
		}

		public GeoTiff()
			: base()
		{
		}

		#region Managed Implementation:

		private string m_filename;
		private string m_tmpFilename;

		[CategoryRes("Quelle", 2)]
		[LTPropertyRes("Grafikdatei", Order = 10)]
		[Editor(typeof(GeoTiffImageSourceEditor), typeof(LTTypeEditor))]
		[RefreshProperties(RefreshProperties.All)]
		public string Filename
		{
			get
			{
				return m_filename;
			}
			// Assigning the current name does nothing. A path for which FileHelper.Exists is false
			// throws FileNotFoundException before any field changes. On any later failure the
			// image is cleared, Filename becomes empty and the exception is rethrown, while the
			// finally block still resets the transparency cache, updates the location and
			// repaints.
			set
			{
				if (m_filename != value)
				{
					if (!FileHelper.Exists(value))
					{
						throw new FileNotFoundException(value);
					}
					if (!String.IsNullOrEmpty(m_filename))
					{
						// Repaints the area of the old image before it is replaced; skipped when
						// no file was set before.
						Invalidate();
					}
					m_filename = value;
					m_tmpFilename = m_filename;
					// A new file is read even if the previous one failed to load.
					m_bImageNotFound = false;
					try
					{
						// Runs before the TIFF is opened; if it throws, the catch below clears the
						// image and the filename as for a read failure.
						this.InitGeoref(m_filename);
						base.Image = new TiffEx(m_filename);
						m_bImageNotFound = false;
					}
					catch 
					{
						base.Image = null;
						m_bImageNotFound = true;
						m_filename = string.Empty;
						throw;
					}
					finally 
					{
						// Forces GetImageHasTransparency to examine the new pixels instead of
						// answering for the old ones.
						m_bImageHasTransparency = null;
						UpdateLocation();
						Invalidate();
					}
				}
			}
		}

		[CategoryRes("Quelle", 2)]
		[LTPropertyRes("GrafikEinbetten", Order = 11)]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		public bool EmbedImage
		{
			get
			{
				return m_bSerializeImage;
			}
			set
			{
				m_bSerializeImage = value;
			}
		}

		/// <summary>
		/// Returns a transverse Mercator projection on the Bessel ellipsoid and Potsdam datum,
		/// derived only from the bounds, or null when they fall outside the accepted ranges. Top
		/// must be above 4,000,000 and bottom below 7,000,000, and left and right must lie inside
		/// one band one million wide, starting at 2, 3, 4 or 5 million. Example: left 3,400,000 and
		/// right 3,450,000 match i = 3, giving lon_0 9E and x_0 3500000.
		/// </summary>
		public static SpatialReference TryFixProjection (RectangleF frtGeoBounds)
		{
			// propose projection for germany only
			if (frtGeoBounds.Top > 4000000 && frtGeoBounds.Bottom < 7000000)
			{
				for (int i = 2; i < 6; i++)
				{
					if (frtGeoBounds.Left > 1000000 * i && frtGeoBounds.Right < 1000000 * (i + 1))
					{
						var settings = new Dictionary<string, string> 
						{
							{"proj","tmerc"},
							{"ellps","bessel"},
							{"datum","potsdam"},
							{"lat_0","0N"},
							{"lon_0",(i*3).ToString()+"E"},
							{"x_0",i.ToString()+"500000"},
						};
						return SpatialReference.FromSettings(settings);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// When set (Insert in GeoTiffFactory sets it from the projection dialog), InitGeoref uses
		/// it instead of any projection stored in the file.
		/// </summary>
		public SpatialReference ModifiedProjection { get; set; }

		/// <summary>
		/// Fills the projection and bounds fields used for drawing. It throws when no projection
		/// can be found, and the Filename setter treats that as a failed load.
		/// </summary>
		private void InitGeoref(string filename)
		{
			// Filename clears this flag before each new file, so a failed load does not block the next.
			if (m_bImageNotFound)
				return;
			// Points the wrapper at GDAL support files below the application folder before the
			// file is read.
			SearchPaths.ResourcePath = System.IO.Path.Combine(Application.StartupPath, @"resources\gdal");
			GeoTiffInfos infos = BriveVik.OGRWrapper.GeoTiff.GeoTiff.GetInfos(filename);
			if (this.ModifiedProjection != null)
				infos.Proj4Params = this.ModifiedProjection;
			// Reached with null only when neither ModifiedProjection nor the file supplied a
			// projection.
			if (infos.Proj4Params == null)
				infos.Proj4Params = TryFixProjection(infos.GeographicBounds);
			if (infos.Proj4Params == null)
				throw new Exception(GeoTiffFactory_Resources.KonnteProjektionNichtErmitteln);

			m_imageSpatialReference = infos.Proj4Params;
			m_frtImageProjectionBounds = infos.GeographicBounds;
		}

		/// <summary>
		/// Cache for GetImageHasTransparency: null means not yet computed; Filename and
		/// TransparencyColor reset it to null.
		/// </summary>
		private bool? m_bImageHasTransparency;

		#endregion Managed Implementation

		#region Visibilitygroups

		private string _GroupExclusive;
		private string _GroupUniform;
		private RasterLayer.DrawReferencedImageModes m_drawReferencedImageMode;

		[CategoryRes("Cat_Sichtbarkeit", 3)]
		[LTPropertyRes("GroupExclusive", Order = 30)]
		[TypeConverter(typeof(GroupExclusiveConverter))]
		public string GroupExclusive
		{
			get 
			{
				return _GroupExclusive; 
			}
			// Stores the new value first, then raises a change with the old and new values only
			// when they differ, so assigning the same group again raises nothing.
			set
			{
				string group = _GroupExclusive;
				_GroupExclusive = value;
				if (_GroupExclusive != group)
					RaisePropertyChanged(ChangeCategory.Value, "GroupExclusive", group, _GroupExclusive);
			}
		}

		[CategoryRes("Cat_Sichtbarkeit", 3)]
		[LTPropertyRes("GroupUniform", Order = 31)]
		[TypeConverter(typeof(GroupUniformConverter))]
		public string GroupUniform
		{
			get
			{
				return _GroupUniform;
			}
			// Same store-then-notify pattern as GroupExclusive.
			set
			{
				string group = _GroupUniform;
				_GroupUniform = value;
				if (_GroupUniform != group)
					RaisePropertyChanged(ChangeCategory.Value, "GroupUniform", group, _GroupUniform);
			}
		}

		#endregion

		/// <summary>
		/// Goes through the TransparencyColor setter, so the cache reset and the repaint happen as
		/// well.
		/// </summary>
		private void ChangedTransparencyColor(Color col)
		{
			TransparencyColor = col;
		}

		private void ChangedImageProjectionBounds(RectangleF bounds)
		{
			m_frtImageProjectionBounds = bounds;
		}

		[CategoryRes("Farben", 1)]
		[LTPropertyRes("Transparenzfarbe", Order = 11)]
		[Editor(typeof(BriveVik.Common.TypeEditors.ColorDropDownEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
		[TypeConverter(typeof(ColorRGBTypeConverter))]
		public Color TransparencyColor
		{
			get
			{
				return m_transparencyColor;
			}
			// An unchanged color does nothing. A new color clears the transparency cache, because
			// the check depends on this color, and repaints.
			set
			{
				if (m_transparencyColor != value)
				{
					m_transparencyColor = value;
					m_bImageHasTransparency = null;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Returns null (no remap) while the transparency color is the default. Otherwise it maps
		/// that single color to Color.Transparent. Example: with TransparencyColor set to white,
		/// pixels of exactly that white are drawn see-through.
		/// </summary>
		protected override ImageAttributes GetImageAttributes()
		{
			if (m_transparencyColor == DefaultTransparencyColor)
				return null;
			ImageAttributes result = new ImageAttributes();
			ColorMap[] remapTable = new ColorMap[1];
			remapTable[0] = new ColorMap();
			remapTable[0].OldColor = m_transparencyColor;
			remapTable[0].NewColor = DefaultTransparencyColor;
			result.SetRemapTable(remapTable);
			return result;
		}

		[CategoryRes("Koordinaten", 0)]
		[LTPropertyRes("Koordinatensystem", Order = 40)]
		[TypeConverter(typeof(ProjectionConverter))]
		public SpatialReference CoordSystem
		{
			// Read-only; shows the projection chosen by InitGeoref, or null before any file has
			// loaded.
			get
			{
				return this.ImageSpatialReference;
			}
		}

		[CategoryRes("Koordinaten", 0)]
		[LTPropertyRes("Projektionsmodus", Order = 41)]
		[TypeConverter(typeof(RasterLayer.DrawReferencedImageModeConverter))]
		public RasterLayer.DrawReferencedImageModes DrawReferencedImageMode
		{
			get
			{
				return m_drawReferencedImageMode;
			}
			// Compares through the getter, raises a change carrying the previous mode, then
			// repaints, because GetDrawReferencedImageMode passes this mode to the base drawing.
			set
			{
				if (DrawReferencedImageMode != value)
				{
					var oldValue = DrawReferencedImageMode;
					m_drawReferencedImageMode = value;
					RaisePropertyChanged("DrawReferencedImageMode", oldValue, value);
					Invalidate();
				}
			}
		}

		protected override RasterLayer.DrawReferencedImageModes GetDrawReferencedImageMode()
		{
			return DrawReferencedImageMode;
		}

		protected override Maps.Providers.IGeoBounds ImageOriginalProjBounds
		{
			get 
			{
				// Builds a new GeoBounds on every read from the bounds and projection stored by
				// InitGeoref.
				return new GeoBounds(m_frtImageProjectionBounds, m_imageSpatialReference);
			}
		}

		protected override SpatialReference ImageSpatialReference
		{
			get { return m_imageSpatialReference; }
		}

		/// <summary>
		/// Answers from the cache when a value is present. Otherwise it renders the whole image
		/// into a bitmap requested at 500 by 500 and looks first for TransparencyColor, then for
		/// Color.Transparent; any ContainsColor result other than the TriState default counts as
		/// found. A missing image returns false without caching it, and a rendering failure caches
		/// false.
		/// </summary>
		protected override bool GetImageHasTransparency()
		{
			if (m_bImageHasTransparency.HasValue)
				return m_bImageHasTransparency.Value;

			if (Image == null)
				return false;
			try
			{
				using (var bitmap = Image.GetBitmap(new Size(500, 500), new Rectangle(Point.Empty, Image.Size), Control.DrawingFactory))
				{
					var result = bitmap.ContainsColor(TransparencyColor);
					m_bImageHasTransparency = result != default(TriState);
					if (!m_bImageHasTransparency.Value)
					{
						result = bitmap.ContainsColor(Color.Transparent);
						m_bImageHasTransparency = result != default(TriState);
					}
					return m_bImageHasTransparency.Value;
				}
			}
			catch (Exception )
			{
				m_bImageHasTransparency = false;
			}
			return false;
		}


		#region Implement IIconProvider

		IImage IIconProvider.GetIcon(IconProviderArgs args)
		{
			return GetStaticIcon(args);
		}

		/// <summary>
		/// Static and shared with GeoTiffFactory.InternalGetIcon, which has no GeoTiff instance. It
		/// builds the icon from the XAML resource, keyed by the type's full name, at the requested
		/// size and back color.
		/// </summary>
		public static IImage GetStaticIcon(IconProviderArgs args)
		{
			return IconHelper.GeticonFromXamlDef(
				typeof(GeoTiff).FullName,
				GeoTiff_Resources.RasterkarteXaml, args.Size, args.BackColor);
		}
		#endregion

		#region Implement IExternalResourceDependent

		/// <summary>
		/// An iterator, so Filename is read only when the result is enumerated. It yields the image
		/// file, then a world file found by swapping the extension for .TFW (maps\a.tif gives
		/// maps\a.TFW), but only if that file exists.
		/// </summary>
		IEnumerable<IExternalResource> IExternalResourceDependent.GetExternalResources()
		{
			yield return new Common.Interfaces.ExternalResources.ExternalFileResource(this.Filename);
			//try to find a world file
			string wld = this.Filename.Replace(System.IO.Path.GetExtension(this.Filename), ".TFW");
			if (FileHelper.Exists(wld))
				yield return new Common.Interfaces.ExternalResources.ExternalFileResource(wld);
		}

		#endregion
	}
}
