/*
 * Opens a menu strip's top-level drop-downs when the mouse hovers over an item and closes them
 * when the pointer leaves. Assigning MenuStrip moves the event handlers from the old strip to the
 * new one, including items added or removed later. Nothing is attached in design mode or when
 * HoverOpenEnabled is false at the moment of assignment. A drop-down stays open while the pointer
 * is inside it or inside one of its visible sub drop-downs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Toolstrips
{
	/// <summary>
	/// Specifies a component which can be attached to a MenuStrip for providing change-on-hover behaviour.
	/// </summary>
	public class HoverDropdownMenu : System.ComponentModel.Component
	{
		/// <summary>
		/// Gets and sets whether the component should provide first-level behaviour of hover dropdowns.
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		public bool HoverOpenEnabled { get; set; } = true;

		/// <summary>
		/// Gets and sets the attached MenuStrip.
		/// </summary>
		public MenuStrip MenuStrip
		{
			get
			{
				return m_menuStrip;
			}
			set
			{
				// Detaching must happen before the field changes, so the handlers are taken off
				// the old strip and not the new one.
				DetachMenuStrip();
				m_menuStrip = value;
				AttachMenuStrip();
			}
		}
		private MenuStrip m_menuStrip = null;

		private void DetachMenuStrip()
		{
			if (m_menuStrip == null)
				return;
			if (DesignMode == true)
				return;
			foreach (ToolStripItem tsi in m_menuStrip.Items)
				DetachMenuItem(tsi as ToolStripMenuItem);
			m_menuStrip.ItemAdded -= M_menuStrip_ItemAdded;
			m_menuStrip.ItemRemoved -= M_menuStrip_ItemRemoved;
		}

		private void AttachMenuStrip()
		{
			if (m_menuStrip == null)
				return;
			if (DesignMode == true)
				return;
			// The flag is only checked here and in Mi_MouseHover; setting it to true after
			// assigning MenuStrip does not attach anything.
			if (HoverOpenEnabled == false)
				return;
			// Only top-level items get handlers, and non-menu items become null through the cast
			// and are skipped in AttachMenuItem.
			foreach (ToolStripItem tsi in m_menuStrip.Items)
				AttachMenuItem(tsi as ToolStripMenuItem);
			m_menuStrip.ItemAdded += M_menuStrip_ItemAdded;
			m_menuStrip.ItemRemoved += M_menuStrip_ItemRemoved;
		}

		private void AttachMenuItem(ToolStripMenuItem mi)
		{
			if (mi == null)
				return;
			mi.MouseHover += Mi_MouseHover;
			mi.MouseLeave += Mi_MouseLeave;
			// Leaving the opened drop-down itself is handled separately, since leaving the item
			// while moving into its menu must not close it.
			if (mi.DropDown != null)
				mi.DropDown.MouseLeave += DropDown_MouseLeave;
		}

		private void DetachMenuItem(ToolStripMenuItem mi)
		{
			if (mi == null)
				return;
			mi.MouseHover -= Mi_MouseHover;
			mi.MouseLeave -= Mi_MouseLeave;
			if (mi.DropDown != null)
				mi.DropDown.MouseLeave -= DropDown_MouseLeave;
		}

		private void M_menuStrip_ItemAdded(object sender, ToolStripItemEventArgs e)
		{
			AttachMenuItem(e.Item as ToolStripMenuItem);
		}

		private void M_menuStrip_ItemRemoved(object sender, ToolStripItemEventArgs e)
		{
			DetachMenuItem(e.Item as ToolStripMenuItem);
		}

		private void Mi_MouseHover(object sender, System.EventArgs e)
		{
			if (HoverOpenEnabled == false)
				return;
			ToolStripMenuItem tsmi = sender as ToolStripMenuItem;
			if (tsmi == null) // filter inactive menu items
				return;
			if (tsmi.HasDropDownItems == true
				&& tsmi.DropDown.Visible == false)
				tsmi.ShowDropDown(); // Hides all others sub menus
		}

		private void Mi_MouseLeave(object sender, EventArgs e)
		{
			ToolStripMenuItem tsmi = sender as ToolStripMenuItem;
			if (tsmi == null)
				return;
			if (tsmi.DropDown.Visible == false)
				return;
			// The current pointer position is compared with the drop-down's bounds, so moving from
			// the item down into its open menu keeps it open.
			Point mousePosition = Control.MousePosition;
			if (tsmi.DropDown.Bounds.Contains(mousePosition) == true)
				return;
			tsmi.DropDown.Close(); // a bit more than ShowDropDown()
		}

		private void DropDown_MouseLeave(object sender, EventArgs e)
		{
			ToolStripDropDownMenu tsdm = sender as ToolStripDropDownMenu;
			if (tsdm == null)
				return;
			// The drop-down stays open if the pointer has moved into a visible sub drop-down of
			// one of its items; only one level below is checked.
			foreach (ToolStripItem tsi in tsdm.Items)
			{
				ToolStripMenuItem sitem = tsi as ToolStripMenuItem;
				if (sitem == null)
					continue;
				if (sitem.HasDropDownItems == false || sitem.DropDown.Visible == false)
					continue;
				Point mousePosition = Control.MousePosition;
				if (sitem.DropDown.Bounds.Contains(mousePosition) == true)
					return;
			}
			tsdm.Close();
		}

	}
}
