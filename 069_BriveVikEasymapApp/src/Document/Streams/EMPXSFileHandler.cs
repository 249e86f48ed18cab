/*
 * Registers a save format for .empxs files and, when that format is chosen, prepares the document
 * for export. Preparation runs in a fixed order. First it refuses documents that reference .refx2
 * files. It then deletes every component except map views and content containers, together with a
 * list of unsupported types. Next it hides tile-set raster layers and switches them to draw over.
 * Finally it reprojects geographic areas and structures to GoogleMercator. The document is written
 * as an embedded zip archive with the analysis filter kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Properties;
using BriveVik.Projection;

using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;

using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;


namespace BriveVik.Easymap.App.Document.Streams
{
    static class EMPXSFileHandler
    {
        public static void Initialize()
        {
			var fileFormatInfo = new EMPXSFileFormatInfo();
            // With debug features on, this becomes the default save format; otherwise it is
            // registered but hidden from the file dialog filter list.
            if (GlobalConfig.DebugFeatures)
            {
                fileFormatInfo.IsDefaultFileFormat = true;
            }
            else
            {
                fileFormatInfo.ShowInFilterList = false;
            }
			EMApplication.Current.SaveFileFormats.Add(fileFormatInfo);
		}

    }


	public class EMPXSFileFormatInfo : FileFormatInfo
    {
        internal EMPXSFileFormatInfo()
            : base(Properties.Resources.EMPXSFileFormat, "*" + ".empxs", ".empxs", null)
        {
        }


        protected override void OnHandleFormat(object sender, FileFormatArgs e)
        {
            e.ContinueSave = true;

            e.Document.DocumentFileFormat = EMDocumentFileFormat.ZipArchiveEmbeded;
            e.Document.DocumentSettings.PreserveAnalysisFilter = true;
			try
			{
				// Runs first so that an unsupported document is refused before any component is
				// deleted or reprojected.
				VerifySupported(e.Document);
				RemoveUnsupportedElements(e.Document);
				ModifyTileSetRasterLayers(e.Document);
				Reproject(e.Document);
			}
			finally
			{
				// In finally so that the document's error handling still runs when a preparation
				// step throws.
				e.Document.HandleErrors(true);
			}
		}


		protected override void OnInitializeDocumentStreamWriter(EMDocument sender, DocumentStreamWriter writer)
		{
			// Turns off LowBlobCompression only for zip writers; other writers are left unchanged.
			if (writer is ZipArchiveDocumentStreamWriter) 
			{ 
				((ZipArchiveDocumentStreamWriter)writer).LowBlobCompression = false;
			}
		}

		public static void VerifySupported(EMDocument doc)
		{
			if (ContainsRefx2(doc))
			{
				throw new DocumentNotValidException(Document_Resources.ErrEMPXSRefx2);
			}
		}

		static bool ContainsRefx2(EMDocument doc)
		{
			var extResources = Dialogs.DocInfo.ExternalResourcesPage.GetDependencies(doc);
			// Matches file resources whose name ends in .refx2, ignoring case; resources with a
			// null filename do not match.
			var refx2Resources = extResources.Where(i => i is Common.Interfaces.ExternalResources.ExternalFileResource && ((Common.Interfaces.ExternalResources.ExternalFileResource)i).Filename?.EndsWith(".refx2", StringComparison.InvariantCultureIgnoreCase) == true);
			return refx2Resources.Any();
		}

		static IEnumerable<Type> GetUnsupportedTypes()
		{
			yield return typeof(BriveVik.WindowlessComponents.Special.Predefined.Lupe);

			Type pointCloudLayerType = null;
			try
			{
				// Type.GetType returns null when the connector assembly cannot be loaded, so this
				// type is only removed when it is available.
				pointCloudLayerType = Type.GetType("BriveVik.PTVConnector.PTVBaseRasterLayer, BriveVik.PTVConnector");
			}
			catch { }
			if (pointCloudLayerType != null) yield return pointCloudLayerType;
		}

		void RemoveUnsupportedElements(EMDocument doc)
		{
			// Each deletion is attempted separately; a failure is traced and the loop moves on,
			// leaving that component in place.
			foreach (var ltcomp in doc.NodeManager.Items)
			{
				try
				{
					// delete nearly all (except MapView and ContentContainer)
					if (!(ltcomp is MapView) && !(ltcomp is ContentContainer))
					{
						DocumentHelper.DeleteComponent(doc, ltcomp);
					}
				}
				catch (Exception x) { TraceHelper.TraceError(x, true); } // if delete does not succeed, do nothing
			}

			// A second pass deletes instances of the unsupported types, with failures traced in
			// the same way.
			foreach (var type in GetUnsupportedTypes())
			{
				var elems = doc.NodeManager.FindByType(type, false);
				foreach (var elem in elems)
				{
					try
					{
						DocumentHelper.DeleteComponent(doc, elem);
					}
					catch (Exception x)
					{ TraceHelper.TraceError(x, true); } // if delete does not succeed, do nothing
				}
			}
		}


		void ModifyTileSetRasterLayers(EMDocument doc)
		{
			var trasterlayers = doc.NodeManager.FindByType(typeof(TileSetRasterLayer), false);

			foreach (var rl in trasterlayers)
			{
				// The layer is hidden whether or not setting the draw mode below succeeds.
				if (rl is WindowlessComponents.WindowlessComponent)
				{
					((WindowlessComponents.WindowlessComponent)rl).Visible = false;
				}
				try
				{
					TileSetRasterLayer tsrl = (TileSetRasterLayer)rl;
					tsrl.DrawReferencedImageMode = RasterLayer.DrawReferencedImageModes.DrawOver;
				}
				catch (Exception x) { TraceHelper.TraceError(x, true); } // if setting is not available do nothing
			}
		}


		void Reproject(EMDocument doc)
		{
			var reProjectBackup = AssemblyGlobalProperties.AllowReprojectLayers;
			// Layer reprojection is enabled globally for the duration and restored in finally,
			// even if a projection throws.
			AssemblyGlobalProperties.AllowReprojectLayers = true;

			try
			{
				// project bounding box of all geographic areas
				foreach (GeographicArea ga in doc.FindTypedObject<GeographicArea>(false))
				{
					var projectTask = new CmdProjectGeo("", "", ga);
					using (projectTask)
					{ 
						projectTask.Reproject(SpatialReference.GoogleMercator);
					}
				}

				// reproject geographic structures
				foreach (var structure in doc.AggregationStructureManager.Items)
				{
					// Physical aggregation structures are left in their current projection.
					if (structure is Maps.Aggregation.Physical.AggregationStructure) continue; //do nothing

					Maps.Providers.SpecialSupports.IGeoProjectionSupport geoProjStruc = structure as Maps.Providers.SpecialSupports.IGeoProjectionSupport;
					IGeographicStructure geoStruc = structure as IGeographicStructure;

					// Only structures that both support projecting and expose a physical layer are
					// projected, starting from their physical map's projection settings.
					if (geoProjStruc != null && geoProjStruc.SupportsProjecting && geoStruc != null)
					{
						geoProjStruc.ProjectTo(new Maps.Providers.SpecialSupports.GeoProjectionArgs(geoStruc.PhysicalLayer.PhysicalMap.ProjectionSettings, 
							SpatialReference.GoogleMercator, geoStruc.ParentPlacement));
					}


					var ps = structure as Maps.Aggregation.Physical.PointStructures.PointStructure;
					if (ps != null)
					{
						if (ps.Begrenzung != null)
						{
							var begrenzung = Maps.Providers.Geometry.PolygonProjection.GetProjected(ps.Begrenzung, ProjectionCache.Instance.Get(ps.ProjectionSettings, SpatialReference.GoogleMercator), null);
							// Projecting the whole outline can return null, in which case the
							// per-vertex fallback is tried; if that also returns null, the outline
							// becomes null.
							if (begrenzung == null)
							{
								// In this case we try to project outline per vertex (allowing angle breaks)
								begrenzung = Maps.Providers.Geometry.PolygonProjection.GetProjectedWithCheck(ps.Begrenzung, ProjectionCache.Instance.Get(ps.ProjectionSettings, SpatialReference.GoogleMercator), null);
							}

							ps.Begrenzung = begrenzung;
						}
						
						// Set for every point structure, including those without an outline.
						ps.ProjectionSettings = SpatialReference.GoogleMercator;
					}
				}
			}
			finally
			{
				AssemblyGlobalProperties.AllowReprojectLayers = reProjectBackup;
			}
		}
	}

}
