/*
 * Adds the ICompositeTextDataSource Drawable flag to the Melrania areatext data source, taking it
 * from the drawable setting of the source's logical layer.
 */
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using ObjectStore = BriveVik.WindowlessComponents.ObjectStore;
using LatLon = BriveVik.Maps.Providers.LatLon;
using GeoData = BriveVik.Maps.Providers.Data;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.BrinoVik.ControlStructure;

namespace BriveVik.Easymap.Melrania.Customizing {
    public class EMMelraniaAreatextDataSource : MelraniaAreatextDataSource , BriveVik.WindowlessComponents.Special.Predefined.ICompositeTextDataSource
    {
        public EMMelraniaAreatextDataSource(GeoData.GeographicLayerSource source)
            : base(source) {
        }   
        #region ICompositeTextDataSource Members

        public bool Drawable {
            get {
                // Both casts throw if Source or its logical layer has another type; only a null
                // layer yields false.
                GraphicsElementLayer layer = (GraphicsElementLayer)((GeographicLayerSource)Source).LogicalLayer;
                return (layer != null && layer.Drawable);
            }
        }
        #endregion
    }
}
