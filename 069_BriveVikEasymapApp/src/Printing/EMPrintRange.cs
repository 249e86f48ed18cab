/*
 * What a print covers; CurrentView comes first, so it is the default.
 */
namespace BriveVik.Easymap.App.Printing {
    public enum EMPrintRange {
        CurrentView,
        AllViews,
        PrintArea,
        PrintReport
    }
}
