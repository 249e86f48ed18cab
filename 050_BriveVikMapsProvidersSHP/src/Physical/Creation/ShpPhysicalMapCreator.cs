/*
 * Shapefile variant of the OGR map creator: it uses the shapefile format with code page 1252 as
 * the default encoding, shows the encoding choice, restricts layer names to file-name characters
 * and turns off style and element-colour output.
 */
using System.Text;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Maps.Providers.Properties;

namespace BriveVik.Maps.Providers.SHP.Physical.Creation
{
    /// <summary>
    /// Esri Shapefiles gekeppelt
    /// </summary>
    [DefaultResourceClass(typeof(Physical_Creation_Resources))]
    public class ShpPhysicalMapCreator : OgrPhysicalMapCreator
    {
        public ShpPhysicalMapCreator()
            : base(ShpFormat.Instance)
        {
            // Replaces the UTF-8 default set by the base constructor, which runs first.
            EncodingName = Encoding.GetEncoding(1252).HeaderName;
            ShowEncoding = true;
            LayerNameOption = LayerNameFlags.OnlyValidFilenameChars;
        }

        protected override bool UseStyles()
        {
            return false;
        }

        protected override bool UseElementColors()
        {
            return false;
        }
    }
}
