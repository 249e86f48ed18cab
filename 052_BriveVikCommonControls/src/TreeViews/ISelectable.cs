/*
 * Read-write Selected flag for items whose selection state can be queried and set.
 */
namespace BriveVik.Common.Controls.TreeViews {
	public interface ISelectable {
		bool Selected { get; set; }
	}
}
