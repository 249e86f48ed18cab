/*
 * Contract for a radio-button group: an item collection, one checked item with its change event,
 * image size and display style, plus ISupportInitialize for batched BeginInit/EndInit setup.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace BriveVik.Common.Controls.RadioButtonGroups {
	public interface IRadioButtonGroupControl : ISupportInitialize {
		RadioButtonItemCollection Items { get; }
		Size ImageSize { get; set; }
		ToolStripItemDisplayStyle DisplayStyle { get; set; }
		RadioButtonItem CheckedItem { get; set; }
		event EventHandler CheckedItemChanged;
	}
}
