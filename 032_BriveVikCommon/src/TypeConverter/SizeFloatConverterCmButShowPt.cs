using System.ComponentModel;
using System.ComponentModel.Design;
using BriveVik.Common.Graphics.Metric;

namespace BriveVik.Common.TypeConverter
{
    /// <summary>
    /// Konvertiert von und in Strings. Als Anzeigeeinheit wird Punkt verwendet. Ansonsten wird cm verwendet
    /// </summary>
    public class SizeFloatConverterCmButShowPt : SizeFloatConverterCm
    {
        /// <summary>
        /// The cm base constructor runs first and sets the layout unit. Point display replaces it,
        /// while storage stays in cm.
        /// </summary>
        public SizeFloatConverterCmButShowPt()
        {
            base.DisplayUnit = AppDisplaySizeSettings.GetCurrent().FontSizeUnit;
        }
    }
}
