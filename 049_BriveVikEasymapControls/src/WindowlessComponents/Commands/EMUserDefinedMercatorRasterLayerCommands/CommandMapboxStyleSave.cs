/*
 * Command that writes the raster layer's current Mapbox style to a file. Mode selects a save-type
 * file chooser, and DoOnFilename stores the text representation of the layer's style generator at
 * the given path.
 */
using System.IO;
using System.Windows.Forms;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;
using BriveVik.Common.UIServices;
using use = BriveVik;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.Controls.WindowlessComponents.Commands.EMUserDefinedMercatorRasterLayerCommands
{
    /// <summary>
    /// Ermöglicht das Speichern eines Mapbox-Stils für die Vektordaten-Darstellung.
    /// </summary>
    public class CommandMapboxStyleSave : CommandMapboxStyleSaveLoadBase
    {

        #region Nested Types

        #endregion

        #region Ctor
        public CommandMapboxStyleSave(EMUserDefinedMercatorRasterLayer rasterLayer)
            : base(rasterLayer, $"{Commands_Resources.Stildefinition}\\{Commands_Resources.Stildefinition_speichern}")
        {
        }
        #endregion

        #region Properties
        public static string CommandName = "Raster.CommandMapboxStyleSpeichern";
        #endregion


        #region Methods
        protected override FileChooserTypes Mode
        {
            get
            {
                return FileChooserTypes.Save;
            }
        }

        protected override void DoOnFilename(string fileName)
        {
            // File.WriteAllText creates the file or fully overwrites an existing one; a null
            // StyleGenerator makes this line throw a NullReferenceException.
            File.WriteAllText(fileName, RasterLayer.StyleGenerator.TextRepresentation);
        }
        #endregion
    }
}
