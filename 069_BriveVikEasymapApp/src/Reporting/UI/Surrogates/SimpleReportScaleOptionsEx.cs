/*
 * Scale options of a simple report, displayed through SimpleReportScaleOptionsExConverter.
 * UseSameScaleNoZoom is 777, so the members do not form a contiguous range starting at 0.
 */
using BriveVik.Common.Winforms;
using System.ComponentModel;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.WindowlessComponents;
using BriveVik.Easymap.App.Factories.Kopieren;
#nullable enable
namespace BriveVik.Easymap.App.Reporting.UI.Surrogates {
    [TypeConverter(typeof(SimpleReportScaleOptionsExConverter))]
    public enum SimpleReportScaleOptionsEx {
        UseSameScaleNoZoom = 777,
        UseSameScaleCenter = 0,
        UseMaxScale = 1
    }
}
