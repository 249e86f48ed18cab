using BriveVik.Common.TypeConverter;

namespace BriveVik.Easymap.App.Export.TileExport
{
    /// <summary>
    /// Konverter fьr TileExportformate.
    /// </summary>
    public class TileExportFormatsConverter : KlartextTypeConverter
    {
        /// <summary>
        /// Neue Instanz anlegen.
        /// </summary>
        public TileExportFormatsConverter() : base(new object[] { TileExportFormats.Png, TileExportFormats.Pbf },
            new[] { "Bilder (PNG)", "Vektor (PBF)" })
        {
        }
    }
}
