/*
 * Configures and runs a shapefile export of map layers into a directory. The constructor checks
 * the license and obtains a ShpPhysicalMapCreator from a new ShpFormat. DoExport copies the
 * directory and flags into that creator, adds the logical layer of each MapLayer, and calls Create
 * with the visible area and coordinate system taken from the layers. CoordinateSystem is the only
 * setting written to the creator right away.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Easymap.AddIn.Common;
using BriveVik.Maps.Providers.SHP.Physical;
using SHPCreators = BriveVik.Maps.Providers.SHP.Physical.Creation;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Creation;
using System.ComponentModel;
using MSOLib = BriveVik.Easymap.MSOfficeInterop;
using BriveVik.Drawing;
using System.Collections;
using BriveVik.WindowlessComponents;
using Easymap.AddIn.Mapping;
using BriveVik.Projection;
using BriveVik.Common.ComponentModel;

namespace Easymap.AddIn.Export
{
    /// <summary>
    /// A map export format class for .shp.
    /// </summary>
    [ComVisible(false), LicenseProvider(typeof(AddInLicenseProvider))]
    public class ShpMapExportFormatInfo : MapExportFormatInfo
    {
		internal ShpMapExportFormatInfo(Document document)
			: base(document)
		{			
            // Throws a LicenseException if this type is not licensed, so the creator is never
            // built without a license.
            global::System.ComponentModel.LicenseManager.Validate(GetType());

            var format = new ShpFormat();
			ShpPhysicalMapCreator = (SHPCreators.ShpPhysicalMapCreator)format.CreateMapCreator(new MapCreatorCreationArgs(document.EMDocument));
			// These defaults reach the creator only when DoExport runs: ExportPolygon and
			// ExportBasedOnLabel off, UseClipMap on.
			ExportPolygon = false;
			UseClipMap = true;
			ExportBasedOnLabel = false;
        }

        /// <exclude />

		protected override IPhysicalMapCreator PhysicalMapCreator
		{
			get { return ShpPhysicalMapCreator; }
		}
		protected SHPCreators.ShpPhysicalMapCreator ShpPhysicalMapCreator { get; set; }
        #region string ExportDirectory 
        /// <summary>
        /// Gets or sets the ExportDirectory.
        /// </summary>
        /// <value>
        /// The ExportDirectory.
        /// </value>
        public string ExportDirectory { get; set; }
        #endregion
		#region bool UseClipMap 
        /// <summary>
        /// Gets or sets the UseClipMap.
        /// </summary>
        /// <value>
        /// The UseClipMap.
        /// </value>
        public bool UseClipMap { get; set; }
        #endregion
        #region string CoordinateSystem 
        /// <summary>
        /// Gets or sets the CoordinateSystem.
        /// </summary>
        /// <value>
        /// The CoordinateSystem.
        /// </value>
        public string CoordinateSystem
        {
            get
            {
                // Reads and writes the creator's SpatialReference through its invariant string
                // form, so a value set here applies without waiting for DoExport.
                return Easymap.AddIn.Mapping.Projection.CoordinateSystemToString( ShpPhysicalMapCreator.CoordinateSystem);
            }
            set
            {
                ShpPhysicalMapCreator.CoordinateSystem = (SpatialReference)Easymap.AddIn.Mapping.Projection.StringToCoordinateSystem(value);
            }
        }
        #endregion
        #region bool ExportPolygon 
        /// <summary>
        /// Gets or sets the ExportPolygon.
        /// </summary>
        /// <value>
        /// The ExportPolygon.
        /// </value>
        public bool ExportPolygon { get; set; }
        #endregion
        #region bool ExportBasedOnLabel 
        /// <summary>
        /// Gets or sets the ExportBasedOnLabel.
        /// </summary>
        /// <value>
        /// The ExportBasedOnLabel.
        /// </value>
        public bool ExportBasedOnLabel { get; set; }
        #endregion

        #region void DoExport()
        internal override void DoExport()
        {
            // An empty collection is refused before the creator is touched.
            if (MapLayers.Count <= 0)
            {
                throw new InvalidOperationException("MapLayer collection is empty");
            }
            Easymap.AddIn.Mapping.MapLayer mlf = (Easymap.AddIn.Mapping.MapLayer)MapLayers._Values.First();

            // ExportDirectory is passed to the creator as it is, null included.
            ShpPhysicalMapCreator.Directory = this.ExportDirectory;
            ShpPhysicalMapCreator.InseldarstellungBeruecksichtigen = this.UseClipMap;

            ShpPhysicalMapCreator.LabelBasedExport = this.ExportBasedOnLabel;
            ShpPhysicalMapCreator.PolygonMitUmrandungZeichnen = this.ExportPolygon;

			// The first layer serves as service provider when the creator supports
			// IServiceProviderSite.
			IServiceProviderSite psite = this.PhysicalMapCreator as IServiceProviderSite;
			if (psite != null)
			{
				psite.ServiceProvider = mlf.GeographicLayer;
			}

			RectangleF boundsf = RectangleF.Empty;
			Hashtable gaProj = null;

			// Every layer is added, but the bounds and projection settings are overwritten on each
			// pass, so with layers A then B the visible area comes from B's geographic area.
			foreach (Easymap.AddIn.Mapping.MapLayer ml in MapLayers._Values)
            {
				ShpPhysicalMapCreator.AddLayer(ml.GeographicLayer.LogicalLayer);
				boundsf = ml.GeographicLayer.GeographicArea.Viewport.Bounds;
                gaProj = (Hashtable)ml.GeographicLayer.GeographicArea.ProjectionSettings;
            }

			PhysicalMapCreationArgs migParams = new PhysicalMapCreationArgs();
	
			migParams.VisibleArea = boundsf;
			// The projection settings hashtable is cast to SpatialReference for the creation
			// arguments.
			migParams.VisibleAreaCoordinateSystem = (SpatialReference)gaProj;

            ShpPhysicalMapCreator.Create(migParams);

			// A cancelled creation surfaces as InvalidOperationException.
			if (migParams.Cancelled)
                throw new InvalidOperationException("Cancelled");
			return;
        }
		#endregion
    }
}
