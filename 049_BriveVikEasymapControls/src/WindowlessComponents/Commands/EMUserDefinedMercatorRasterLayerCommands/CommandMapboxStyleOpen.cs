/*
 * Command that loads a Mapbox GL JSON style from a file and applies it to a user-defined Mercator
 * raster layer. The Mode override selects an open-type file chooser. DoOnFilename parses the given
 * path into a new style generator for the layer and then flags the style as edited by the user.
 */
using System.Windows.Forms;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;
using BriveVik.Common.UIServices;
using use = BriveVik;
using BriveVik.WindowlessComponents;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.JSONStyle;

namespace BriveVik.Easymap.Controls.WindowlessComponents.Commands.EMUserDefinedMercatorRasterLayerCommands
{
    /// <summary>
    /// Implementiert das Laden eines Mapbox-Stils für den Vektordaten-Rendering.
    /// </summary>
    public class CommandMapboxStyleOpen : CommandMapboxStyleSaveLoadBase
    {
        #region Nested Types

        #endregion

        #region Ctor
        public CommandMapboxStyleOpen(EMUserDefinedMercatorRasterLayer rasterLayer)
            : base(rasterLayer, $"{Commands_Resources.Stildefinition}\\{Commands_Resources.Stildefinition_laden}")
        {
            Name = CommandName;
            RasterLayer = rasterLayer;
        }
        #endregion

        #region Properties
        public static string CommandName = "Raster.CommandMapboxStyleLaden";
        #endregion


        #region Methods
        protected override FileChooserTypes Mode
        {
            get
            {
                return FileChooserTypes.Open;
            }
        }

        protected override void DoOnFilename(string fileName)
        {
            RasterLayer.StyleGenerator = MapBoxStyleGenerator.FromJSONAsPath(fileName);
            // Set only after parsing has succeeded; an exception from FromJSONAsPath leaves both
            // the generator and this flag unchanged.
            RasterLayer.IsStyleEditedByUser = true;
        }

        #endregion
    }
}
