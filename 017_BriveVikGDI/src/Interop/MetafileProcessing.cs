using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;

namespace BriveVik.GDI.Interop
{
    /// <summary>
    /// verschiedene Methoden, um mit GDI-Metafiles zu arbeiten
    /// </summary>
    public partial class MetafileProcessing
    {
        /// <summary>
        /// Möglichkeit, alle Metafiles in Bitmaps umwandeln? Der Tatsächliche Zustand kann aber abweichen
        /// ( siehe GetAsBitmap() ).
        /// </summary>
		public static bool IsConvertSupported => true;


        /// <summary>
        /// Da GDI verschiedene Rasteroperationen nicht unterstützt, läßt sich auch die Transparenz oder Alphakanal-Operation
        /// nicht auf Metafiles anwenden.
        /// 
        /// Hier findet keine Umwandlung statt; es wird stets null geliefert.
        /// </summary>
        public static IBitmap GetAsBitmap(IMetafile src)
        {
            // Callers must handle null; IsConvertSupported reporting true does not mean a bitmap
            // is returned.
            return null;
        }
    }
}
