/*
 * Prepares paper elements for Office export by setting per-type layout and border rules, and gives
 * subclasses a helper for releasing COM objects. Only text elements get a fixed box enlargement,
 * while paper defers to the base rule. Borders are drawn just for rectangles, arrows, the root and
 * paper.
 */
using System.Runtime.InteropServices;

using BriveVik.ImportExport.Export.DocumentFormat;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;

namespace BriveVik.Easymap.MSOfficeInterop.DocumentFormats
{
    /// <seealso cref="OfficeVersions"/>
    public abstract class MSOfficeExportDocument : BasePaperElementsDocumentFormat
    {
        /// <summary>
        /// Each value is the Office major version number; 13 does not appear.
        /// </summary>
        public enum OfficeVersions
        {
            Office97 = 8,
            Office2000 = 9,
            OfficeXP = 10,
            Office2003 = 11,
            Office2007 = 12,
            Office2010 = 14,
            Office2013 = 15,
            Office2016_2019 = 16
        }

        public bool UngroupTextElements { get; set; }


        /// <summary>
        /// Null is ignored; otherwise the wrapper's COM reference count drops by one.
        /// </summary>
        protected void ReleaseComObject(object obj)
        {
            if(obj != null)
                Marshal.ReleaseComObject(obj);
        }


        /// <summary>
        /// The checks run in order, so paper takes the base value before the text check.
        /// </summary>
        protected override float ComponentBoxEnlargement(WindowlessComponent wc)
        {
            if(wc is Paper)
                return base.ComponentBoxEnlargement(wc);

            if(wc is TextElement)
                return 1.2f; // Magic number.

            return 1;
        }


        private static bool BorderShowsBoundingBox(WindowlessComponent wc)
        {
            if(wc is Rect)
                return false;

            if(wc is Arrow)
                return false;

            if(wc is WindowlessRoot)
                return false;

            if(wc is Paper) // Special.
                return false;

            return true;
        }

        /// <summary>
        /// The result is inverted, so this is true only for Rect, Arrow, WindowlessRoot and Paper.
        /// </summary>
        protected override bool DrawComponentBorder(WindowlessComponent wc)
        {
            return !BorderShowsBoundingBox(wc);
        }
    }
}
