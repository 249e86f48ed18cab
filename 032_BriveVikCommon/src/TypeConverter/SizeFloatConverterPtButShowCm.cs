using System.ComponentModel;
using System.ComponentModel.Design;
using BriveVik.Common.Graphics.Metric;

namespace BriveVik.Common.TypeConverter
{
    /// <summary>
    /// Konvertiert von und in Strings, die die Zahlen im Punkteformat beschreiben.
    /// </summary>
    public class SizeFloatConverterPtButShowCm : SizeFloatConverterPt
    {
        /// <summary>
        /// Storage stays in points from the base class. Display uses the layout unit instead of the
        /// font-size unit.
        /// </summary>
        public SizeFloatConverterPtButShowCm()
        {
            base.DisplayUnit = AppDisplaySizeSettings.GetCurrent().LayoutUnit;
        }
    }
}
