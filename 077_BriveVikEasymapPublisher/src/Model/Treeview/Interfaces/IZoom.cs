/*
 * Zoom contracts for models. IZoomRange gives settable VisibleFrom and VisibleTo integers, each
 * with a Show value and a ShouldSerialize check. IZoomArea, which is internal, holds a settable
 * sequence of DisplayRange objects alongside a string ZoomArea that has its own Show value and
 * serialize check.
 */
using EasyView.WorkbookInfo.Layers;
using System.Collections.Generic;
using BriveVik.Easymap.Publisher.Model.Treeview;

namespace BriveVik.Easymap.Publisher.Model.Treeview.Interfaces
{
    #region ZoomRange


    public interface IZoomRange
    {
        #region VisibleTo

        int VisibleTo { get; set; }
        int ShowVisibleTo { get; }
        bool ShouldSerializeVisibleTo();

        #endregion VisibleTo

        #region VisibleFrom

        int VisibleFrom { get; set; }
        int ShowVisibleFrom { get; }
        bool ShouldSerializeVisibleFrom();

        #endregion VisibleFrom
    }
    #endregion ZoomRange

    #region ZoomArea


    interface IZoomArea
    {
        #region ZoomArea

        IEnumerable<DisplayRange> DisplayRanges { get; set; }
        string ZoomArea { get; set; }
        int ShowZoomArea { get; }
        bool ShouldSerializeZoomArea();

        #endregion ZoomArea
    }
    #endregion ZoomArea
}
