/*
 * Print document that holds page count and current page counters for a map printout. CalcPageCount
 * takes PageCount from the given paper unless StretchIntoOnePage forces exactly one page.
 */
using System.Drawing.Printing;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.Projection;

namespace BriveVik.Easymap.Controls
{
    #region MapViewPrintDocument

    public class MapViewPrintDocument : PrintDocument
    {
        public int PageCount;
        public int CurrentPage;
        public bool StretchIntoOnePage;

        public void CalcPageCount(Paper p)
        {
            if (StretchIntoOnePage)
            {
                this.PageCount = 1;
            }
            else
            {
                this.PageCount = p.GetPageCount();
            }
        }
    }
    #endregion
}
