using System.ComponentModel;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.UIElements;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Common.Controls.TypeEditors.Controls
{
	/// <summary>
	/// Combo to select a WrapMode enumeration value.
	/// </summary>
	[ToolboxItem(false)]
	public class WrapModeCombo : UIElements.TypeDescriptionComboBox
	{
		/// <summary>
		/// ctor
		/// </summary>
		public WrapModeCombo()
		{
			// Only Clamp and Tile are offered. The converter and editor supply the text and
			// picture for each value.
			DataSource = new WrapMode[] { WrapMode.Clamp, WrapMode.Tile };
			TypeConverterUIDescriptor descr = new TypeConverterUIDescriptor(new WrapModeConverter(), new WrapModeEditor());
			this.Descriptor = descr;
		}
		/// <summary>
		/// Get the executed selection value, possibly NotSet if no
		/// selection was executed.
		/// </summary>
		public WrapMode Value
		{
			get
			{
				// With no selection this reads as NotSet, which is not among the offered values.
				if (SelectedItem != null)
					return (WrapMode)SelectedItem;
				else
					return WrapMode.NotSet;
			}
			set
			{
				SelectedItem = value;
			}
		}
	}
}
