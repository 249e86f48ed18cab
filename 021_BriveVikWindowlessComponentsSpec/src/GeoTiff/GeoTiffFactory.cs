/*
 * Creates and places GeoTiff components. Create can fill the filename from a connection string's
 * DSN value. Otherwise Insert asks the user for a TIFF, retrying until the file gives a usable
 * projection and non-zero bounds. It then places the image inside a GeographicArea, creating one
 * from the connection string when the target is a Paper, and moves the image to the z-order
 * position chosen by ZOrderHelper. ConnectionString is plain state read by Create, CanInsertInto
 * and CreateEmptyGeographicArea.
 */
using System;
using System.Linq;
using BriveVik.Easymap.App.Factories;
using BriveVik.Common;
using System.Windows.Forms;
using BriveVik.OGRWrapper;
using BriveVik.OGRWrapper.GeoTiff;
using BriveVik.Projection;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;
using BriveVik.WindowlessComponents.Special.GeoTiff.Dialogs;
using System.IO;
using BriveVik.Easymap.App;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Special.Factories;
using BriveVik.Common.Strings;
using System.Collections.Generic;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents.Special.GeoTiff
{
	public class GeoTiffFactory : EMElementFactory<GeoTiff, GeoTiffControlUI>, IPreferedContainer, IPhysicalMapConnectionString
	{
		static GeoTiffFactory()
		{
			Initializer.Initialize();
		}

		/// <summary>
		/// Assigning Filename runs the full GeoTiff load, so a DSN naming a missing or unreadable
		/// file makes Create throw.
		/// </summary>
		public override object Create(WindowlessComponentFactory factory)
		{
			var gf = (GeoTiff)base.Create(factory);
			if (gf.Filename == null && this.ConnectionString != null)
			{
				var connection = ConnectionStringParser.Parse(this.ConnectionString);
				gf.Filename = connection.GetFirstValue("DSN", false);
			}
			return gf;
		}

		/// <summary>
		/// Returns false when the user cancels the file dialog or when no geographic area can be
		/// created for a Paper target.
		/// </summary>
		public override bool Insert(WindowlessComponent wc, WindowlessContainer ce, PointF Origin)
		{
			GeoTiff geo = (GeoTiff)wc;
			if (geo.Filename == null)
			{
				OpenFileDialog ofd = new OpenFileDialog();
				ofd.Filter = "Geo-Tiff (*.tiff)|*.tiff;*.tif";
				ofd.RestoreDirectory = true;
				DialogResult dr;
				// Each pass breaks on cancel or on a valid file, or else shows an error and
				// reopens the dialog; read errors are traced, not rethrown.
				while (true)
				{
					dr = Common.Controls.FileDialogs.UI.FileOpenHelper.ShowFileOpenWithAppearance.ShowDialog(ofd, Document.Form);
					if (dr != DialogResult.OK)
						break;
					try
					{
						// Sets the GDAL and PROJ support paths before the file is read.
						SearchPaths.ResourcePath = System.IO.Path.Combine(Application.StartupPath, @"resources\gdal");
						SearchPaths.ProjResourcePath = System.IO.Path.Combine(Application.StartupPath, @"resources\proj");
						GeoTiffInfos infos = BriveVik.OGRWrapper.GeoTiff.GeoTiff.GetInfos(ofd.FileName);

						// The projection dialog appears only for a file that has non-zero bounds
						// but no projection. It receives those bounds and, inside a
						// GeographicArea, the area's covered region.
						if (infos.Proj4Params == null && infos.GeographicBounds.Width != 0.0 && infos.GeographicBounds.Height != 0.0)
						{
							DlgRequestProjection dlg = new DlgRequestProjection();
							dlg.SampleCoordinates = infos.GeographicBounds;
							if (ce is GeographicArea)
								dlg.MapGeographicCoordinates = (ce as GeographicArea).CoveredGeographicArea;
							if (dlg.ShowDialog() == DialogResult.OK)
							{
								infos.Proj4Params = dlg.ProjectionSettings;
								// Stored on the component so that InitGeoref uses it in place of
								// the file's missing projection when Filename is assigned below.
								geo.ModifiedProjection = infos.Proj4Params;
							}
							dlg.Dispose();
						}
						// Accepts the file only with a projection and non-zero width and height,
						// so a cancelled projection dialog falls through to the error message.
						if (infos.Proj4Params != null && infos.GeographicBounds.Width != 0.0 && infos.GeographicBounds.Height != 0.0)
							break;
					}
					catch (Exception ex)
					{
						TraceHelper.TraceError(ex, true);
					}
					MessageBox.Show(string.Format(GeoTiffFactory_Resources.Formatstring_DieGewaehlteDatei_0_IstKeinGueltigesGeoTiff, ofd.FileName));
				}
				if (dr == DialogResult.OK)
				{
					// Triggers the full load in GeoTiff.Filename, which now finds
					// ModifiedProjection if the dialog set it.
					geo.Filename = ofd.FileName;
				}
				else
					return false;
			}


			// A Paper target is replaced by a new GeographicArea built from ConnectionString,
			// which CanInsertInto requires for Paper.
			if (ce is Paper)
			{
				var ga = CreateEmptyGeographicArea(ce);
				if (ga == null)
					return false;
				ce = ga;
			}

			bool ret = base.Insert(wc, ce, Origin);
			// Reordering runs only when the insert succeeded and the parent is a GeographicArea;
			// the null-conditional covers a null component.
			var ga_parent = wc?.Parent as GeographicArea;
			if (ret && ga_parent != null)
			{
				int insertPosition = ZOrderHelper.GetInsertPosition(wc, ga_parent.Childs);
				ga_parent.Childs.MoveChildTo(wc, insertPosition);
			}
			return ret;
		}

		/// <summary>
		/// True for georeferenced images and raster layers, false for any other component and for
		/// null.
		/// </summary>
		public static bool MoveBefore(WindowlessComponent wc)
		{
			var ret = wc is GeoreferencedImage || wc is RasterLayer;
			return ret;
		}

		/// <summary>
		/// Paper is accepted only with a connection string, because Insert builds the geographic
		/// area from it; any other container that is not a GeographicArea is refused.
		/// </summary>
		public override bool CanInsertInto(WindowlessContainer ce)
		{
			if (ce is Paper)
				return string.IsNullOrEmpty(this.ConnectionString) == false;
			if (!(ce is GeographicArea))
				return false;
			return base.CanInsertInto(ce);
		}

		public bool IsPreferedContainer(WindowlessContainer wc)
		{
			if (wc is GeographicArea)
				return true;
			return false;
		}

		/// <summary>
		/// Moves the image to the start of its parent's children and captions it with the file name
		/// without extension (maps\north.tif becomes north). No caption is set while Filename is
		/// empty.
		/// </summary>
		protected override void InitWithAppDefaults(WindowlessComponent wc)
		{
			base.InitWithAppDefaults(wc);
			wc.Parent.Childs.MoveToBegin(wc);
			var geo = wc as GeoTiff;
			if (geo != null && !string.IsNullOrEmpty(geo.Filename))
			{
				((LTComponent)wc).Caption = Path.GetFileNameWithoutExtension(geo.Filename);
			}
		}

		#region Implement IPhysicalMapConnectionString
		string m_ConnectionString;
		public string ConnectionString
		{
			get
			{
				return m_ConnectionString;
			}
			set
			{
				m_ConnectionString = value;
			}
		}
		#endregion

		protected override BriveVik.Drawing.IImage InternalGetIcon(Common.Graphics.IconProviderArgs args)
		{
			return GeoTiff.GetStaticIcon(args);
		}

		/// <summary>
		/// Returns null when the layer factory gives no result, when the first physical map has no
		/// projection, or when no new GeographicArea appears after insertion. Reprojection is
		/// turned on only when the map is WGS84 latitude/longitude.
		/// </summary>
		public GeographicArea CreateEmptyGeographicArea(WindowlessContainer ce)
		{
			//call geographicLayerFactory (we have to fill our geographiclayer with a geo-area)
			EMGeographicLayerFactory layerFactory = new EMGeographicLayerFactory();
			layerFactory.Document = Document;
			layerFactory.ConnectionString = this.ConnectionString;
			layerFactory.AllowReprojectLayers = false;
			var result = layerFactory.CreatePhysicalMaps(Document);
			if (result == null)
				return null;
			var pmap = result.Maps.First();
			if (pmap.ProjectionSettings == null)
				return null;
			if (ProjectionComparer.Instance.Equals(pmap.ProjectionSettings, SpatialReference.LatLonWGS84))
				layerFactory.AllowReprojectLayers = true;
			GeographicArea geoArea = null;
			var list = new List<GeographicLayerFactory._WcEntry>();
			list.Add(new GeographicLayerFactory._WcEntry
			{
				WindowlessComponent = null,
				PhysicalMap = pmap
			});

			// The new area is found by comparing the GeographicArea lists before and after the
			// insert, so an area that already existed is never returned.
			var before = ce.FindByType<GeographicArea>(false);
			bool ret = layerFactory.Insert(list, ce);
			var geoAreas2 = ce.FindByType<GeographicArea>(false).Except(before);
			geoArea = geoAreas2.FirstOrDefault();
			if (geoArea == null)
				return null;
			// With usable map bounds, it converts them into the area's projection when the two
			// differ, fits them isotropically into the area's current frame and zooms to them;
			// otherwise it resets the view.
			if (pmap.BoundsAvailable && !pmap.Bounds.IsEmpty)
			{
				var preferedBounds = pmap.Bounds;
				if (!ProjectionComparer.Instance.Equals(pmap.ProjectionSettings, geoArea.ProjectionSettings))
					preferedBounds = ProjectionCache.Instance.Get(pmap.ProjectionSettings, geoArea.ProjectionSettings).TransformBounds(preferedBounds);
				RectangleF newBounds = preferedBounds.IsotropicFit(geoArea.Location.Bounds);
				geoArea.Location = new ParallelogramF(newBounds);
				geoArea.ZoomRect(preferedBounds);
			}
			else geoArea.ResetView();
			return geoArea;
		}
	}
}
