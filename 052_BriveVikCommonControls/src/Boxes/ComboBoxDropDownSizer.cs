/*
 * For each combo box it is switched on for, hooks the DropDown event and widens the list before it
 * opens so the widest item fits. The set of hooked combos is the shared state. SetAutoSizeDropDown
 * changes the set entry and the event handler together, and Dispose unhooks every combo still in
 * the set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Boxes
{
	/// <summary>
	/// Extender that widens the drop-down list of a combo box, each time it opens, so its widest
	/// item fits.
	/// </summary>
	[ProvideProperty("AutoSizeDropDown", typeof(ComboBox))]
	public class ComboBoxDropDownSizer : Component, IExtenderProvider
	{
		private readonly HashSet<ComboBox> m_combos = new HashSet<ComboBox>();

		public ComboBoxDropDownSizer()
		{
		}

		public ComboBoxDropDownSizer(IContainer container)
			: this()
		{
			if (container != null)
				container.Add(this);
		}

		public bool CanExtend(object extendee)
		{
			return extendee is ComboBox;
		}

		[DefaultValue(false)]
		public bool GetAutoSizeDropDown(ComboBox combo)
		{
			return combo != null && m_combos.Contains(combo);
		}

		public void SetAutoSizeDropDown(ComboBox combo, bool value)
		{
			if (combo == null)
				return;
			if (value)
			{
				// HashSet.Add returns false for a combo already in the set, so the handler is
				// attached only once.
				if (m_combos.Add(combo))
					combo.DropDown += Combo_DropDown;
			}
			else if (m_combos.Remove(combo))
			{
				combo.DropDown -= Combo_DropDown;
			}
		}

		private static void Combo_DropDown(object sender, EventArgs e)
		{
			ComboBox combo = (ComboBox)sender;
			// An ImageComboBox sets its own width, and the text measurement below is skipped for
			// it.
			ImageComboBox imageCombo = combo as ImageComboBox;
			if (imageCombo != null)
			{
				imageCombo.AdjustDropDownWidth();
				return;
			}
			int w = combo.Width;
			using (System.Drawing.Graphics g = combo.CreateGraphics())
			{
				foreach (object item in combo.Items)
				{
					// The width is the measured item text plus 8 pixels of margin, plus a scroll
					// bar when the list holds more items than it shows at once. For example, a
					// 120.3 pixel text in a list of 12 items with MaxDropDownItems 8 gives 121 + 8
					// + the scroll bar width.
					int tw = (int)Math.Ceiling(g.MeasureString(combo.GetItemText(item), combo.Font).Width) + 8;
					if (combo.Items.Count > combo.MaxDropDownItems)
						tw += SystemInformation.VerticalScrollBarWidth;
					w = Math.Max(w, tw);
				}
			}
			// The list is never narrower than the combo itself, because w starts at combo.Width.
			combo.DropDownWidth = w;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				foreach (ComboBox combo in m_combos)
					combo.DropDown -= Combo_DropDown;
				m_combos.Clear();
			}
			base.Dispose(disposing);
		}
	}
}
