/*
 * Category handling choices; None is an alias of IgnoreCategories, so both equal zero.
 */
namespace BriveVik.Common.Controls.UIElements {
    public enum CategoryOptions {
        IgnoreCategories,
        AllCategories,
        FirstCategory,
        None = IgnoreCategories
    }
}
