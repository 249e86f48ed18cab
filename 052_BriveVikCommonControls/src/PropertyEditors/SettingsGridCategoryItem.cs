/*
 * A grid item used as a category heading: both constructors make it read-only, and the named
 * constructor passes an empty string as its value.
 */
namespace BriveVik.Common.Controls.PropertyEditors {
    public class SettingsGridCategoryItem : SettingsGridItem {
        public SettingsGridCategoryItem() {
            ReadOnly = true;
        }

        public SettingsGridCategoryItem(string categoryName) : base(categoryName, string.Empty) {
            ReadOnly = true;
        }
    }
}
