using System.ComponentModel;

namespace BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGridInternals
{
	/// <summary>
	/// The row a <see cref="CommitablePropertyGridBase"/> makes for one property of its selected objects.
	/// </summary>
	internal class CommitablePropertyGridTypeDescriptorSettingsGridItem : TypeDescriptorSettingsGridItem
	{
		public CommitablePropertyGridTypeDescriptorSettingsGridItem(object component, PropertyDescriptor pd, int indentCount)
			: base(component, pd, indentCount)
		{
		}
	}
}
