/*
 * Internal host hooks for adding, removing and clearing items by index.
 */
namespace BriveVik.Common.Controls.RadioButtonGroups.Internal {
	internal interface IRadioButtonGroupControlCollectionHost {
		void AddItem(RadioButtonItem value, int index);
		void ClearItems();
		void RemoveItem(int index);
	}
}
