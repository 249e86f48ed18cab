/*
 * Configures and runs a GeoJSON export of map layers. The constructor checks the license and
 * obtains a GeoJsonPhysicalMapCreator from the shared GeoJsonFormat instance. The properties here
 * either pass straight through to that creator or are copied into it by DoExport. DoExport feeds
 * the creator the logical layer of each MapLayer, uses the first layer as service provider, and
 * takes the visible area and projection from the last layer before running Create. Dispose
 * releases the creator.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.ComponentModel;
using SHPCreators = BriveVik.Maps.Providers.SHP.Physical.Creation;
using Easymap.AddIn.Common;
using Easymap.AddIn.Mapping;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Creation;
using BriveVik.Drawing;
using System.Collections;
using BriveVik.Projection;
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Providers.SHP.Physical;

namespace Easymap.AddIn.Export
{
    /// <summary>
    /// A map export formatclass for .json.
    /// </summary>
    [ComVisible(false), 
	LicenseProvider(typeof(AddInLicenseProvider))]
    public class GeoJSONMapExportFormatInfo : MapExportFormatInfo
    {
		internal GeoJSONMapExportFormatInfo(Document document)
			: base(document)
		{
			// Throws a LicenseException when no valid license is found for this type, before any
			// creator is built.
			global::System.ComponentModel.LicenseManager.Validate(GetType());

            var format = GeoJsonFormat.Instance;
			GeoJsonPhysicalMapCreator = (SHPCreators.GeoJsonPhysicalMapCreator)format.CreateMapCreator(new MapCreatorCreationArgs(document.EMDocument));
			// Clipping is on by default; DoExport copies this value into the creator.
			UseClipMap = true;
        }

        /// <summary>
        /// After Dispose the creator is null, so the pass-through properties and DoExport can no
        /// longer be used.
        /// </summary>
        public override void Dispose()
        {
            if (GeoJsonPhysicalMapCreator != null)
            {
                GeoJsonPhysicalMapCreator.Dispose();
                GeoJsonPhysicalMapCreator = null;
            }
            base.Dispose();
        }

		protected override IPhysicalMapCreator PhysicalMapCreator
		{
			get { return GeoJsonPhysicalMapCreator; }
		}
		protected SHPCreators.GeoJsonPhysicalMapCreator GeoJsonPhysicalMapCreator { get; set; }
        #region string Filename 
        /// <summary>
        /// Gets or sets the Filename.
        /// </summary>
        /// <value>
        /// The Filename.
        /// </value>
        public string Filename { get; set; }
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
        #region ColumnExportOptions ExportAdditionalData 
        /// <summary>
        /// Gets or sets the ExportAdditionalData.
        /// </summary>
        /// <value>
        /// The ExportAdditionalData.
        /// </value>
        public ColumnExportOptions ExportAdditionalData
		{
            // ExportAdditionalData, CoordinatePrecision and CoordinateSystem store nothing here;
            // they read and write the creator directly and take effect at once.
            get { return GeoJsonPhysicalMapCreator.ExportAdditionalData;  }
            set { GeoJsonPhysicalMapCreator.ExportAdditionalData = value; }
		}
        #endregion
        #region int CoordinatePrecision 
        /// <summary>
        /// Gets or sets the CoordinatePrecision.
        /// </summary>
        /// <value>
        /// The CoordinatePrecision.
        /// </value>
        public int CoordinatePrecision
		{
            // The creator holds the precision as uint, so the value is cast both ways.
            get { return (int)GeoJsonPhysicalMapCreator.CoordinatePrecision; }
            set { GeoJsonPhysicalMapCreator.CoordinatePrecision = (uint)value; }
		}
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
                	// The creator's SpatialReference is turned into its invariant string form by
                	// the Projection helper; the setter parses such a string back.
                	return Easymap.AddIn.Mapping.Projection.CoordinateSystemToString( GeoJsonPhysicalMapCreator.CoordinateSystem);
			}
			set
			{
                GeoJsonPhysicalMapCreator.CoordinateSystem = (BriveVik.Projection.SpatialReference)Easymap.AddIn.Mapping.Projection.StringToCoordinateSystem(value);
			}
		}
		#endregion

        #region void DoExport()
        internal override void DoExport()
        {
            if (MapLayers.Count <= 0)
            {
                throw new InvalidOperationException("MapLayer collection is empty");
            }
			if (String.IsNullOrEmpty(Filename))
				throw new ArgumentNullException("Filename");
            GeoJsonPhysicalMapCreator.InseldarstellungBeruecksichtigen = UseClipMap;


            // The first layer supplies the service provider for the creator when the creator
            // supports IServiceProviderSite.
            Easymap.AddIn.Mapping.MapLayer mlf = (Easymap.AddIn.Mapping.MapLayer)MapLayers._Values.First();

            GeoJsonPhysicalMapCreator.Filename = Filename;
            IServiceProviderSite psite = this.PhysicalMapCreator as IServiceProviderSite;
            if (psite != null)
            {
                psite.ServiceProvider = mlf.GeographicLayer;
            }

			RectangleF boundsf = RectangleF.Empty;
			Hashtable gaProj = null;


			// Every layer is added, but bounds and projection are overwritten on each pass, so the
			// last layer in MapLayers decides the visible area and its coordinate system.
			foreach (Easymap.AddIn.Mapping.MapLayer ml in MapLayers._Values)
			{
                GeoJsonPhysicalMapCreator.AddLayer(ml.GeographicLayer.LogicalLayer);
                boundsf = ml.GeographicLayer.GeographicArea.Viewport.Bounds;
                gaProj = (Hashtable)ml.GeographicLayer.GeographicArea.ProjectionSettings;
            }



            PhysicalMapCreationArgs migParams = new PhysicalMapCreationArgs();
            migParams.VisibleArea = boundsf;
            migParams.VisibleAreaCoordinateSystem = (SpatialReference)gaProj;

            GeoJsonPhysicalMapCreator.Create(migParams);

            // A cancelled run is reported as InvalidOperationException rather than returning
            // quietly.
            if (migParams.Cancelled)
                throw new InvalidOperationException("Cancelled");
            return;


		}
		#endregion
    }
}
