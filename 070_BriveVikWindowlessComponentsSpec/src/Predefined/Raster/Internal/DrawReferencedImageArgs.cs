using BriveVik.Drawing.Imaging;
using BriveVik.Maps.Providers.OgcApi.Tiles;
using BriveVik.Drawing;
using BriveVik.Projection;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster.Internal {
	/// <summary>
	/// Parameter for the DrawReferencedImage call
	/// </summary>
	public class DrawReferencedImageArgs {
		public IGraphics Graphics { get; set; }
        public IImage Image { get; set; }
        /// <summary>
        /// Die Grenzkoordinaten in Geokoordinaten
        /// </summary>
        public GeoImageCorners ImageCorners { get; set; }  
		public SpatialReference OutputSystem { get; set; }
		public ImageAttributes ImageAttributes { get; set; }
		public Quality Quality { get; set; }
		/// <summary>
		/// Selects four-point referencing from ImageCorners when true.
		/// </summary>
		public bool Use4PunktReferenzierung { get; set; }
        public bool ImageHasTransparency { get; set; }	//Image hat Transparenz	
        public bool AllowSplitting { get; set; }		//Erlaube SubDivision
    }
}
