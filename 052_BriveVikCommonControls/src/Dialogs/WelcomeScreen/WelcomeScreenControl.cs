/*
 * A start page that lays out the groups in `Items` side by side, centres them in its client area
 * and forwards item clicks to each item's `PerformClick`. The constructor creates the fixed parts:
 * a centre panel that holds a left-to-right, non-wrapping flow panel. The per-group and per-item
 * controls are built only once, when the window handle is first created. After that, `OnLayout`
 * and `OnTitleBarChanged` keep the centre panel in the middle, and scrollbars appear once the
 * groups are larger than the visible area.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Dialogs.WelcomeScreen
{
	/// <summary>
	/// The start page: shows the <see cref="Items"/> groups side by side in the centre panel. Each
	/// group lists its items as links, list entries, image buttons, separators or plain text;
	/// clicking an item raises its <see cref="GroupItem.Click"/>. The groups are laid out when the
	/// control is created, so they can be filled until then.
	/// </summary>
	public class WelcomeScreenControl : UserControl
	{
		/// <summary>
		/// Sizes itself to the groups panel and is moved by `CenterPanel`. When it is larger than
		/// the client area, the control's `AutoScroll` supplies the scrollbars.
		/// </summary>
		private readonly Panel m_PanelCenter;
		private readonly FlowLayoutPanel m_GroupsPanel;
		/// <summary>
		/// Set on the first handle creation, so a re-created handle does not rebuild the groups.
		/// Until then, `OnTitleBarChanged` does nothing.
		/// </summary>
		private bool m_Built;

		public WelcomeScreenControl()
		{
			Items = new List<Group>();
			BackColor = SystemColors.Window;
			AutoScroll = true;

			m_PanelCenter = new Panel { BackColor = SystemColors.Window, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
			m_GroupsPanel = new FlowLayoutPanel
			{
				AutoSize = true,
				AutoSizeMode = AutoSizeMode.GrowAndShrink,
				FlowDirection = FlowDirection.LeftToRight,
				WrapContents = false,
				BackColor = Color.Transparent,
			};
			m_PanelCenter.Controls.Add(m_GroupsPanel);
			Controls.Add(m_PanelCenter);
		}

		/// <summary>
		/// The groups shown, left to right.
		/// </summary>
		public List<Group> Items { get; private set; }

		/// <summary>
		/// The centred panel that holds the groups.
		/// </summary>
		public Panel PanelCenter
		{
			get { return m_PanelCenter; }
		}

		/// <summary>
		/// Building here rather than in the constructor lets callers fill `Items` after
		/// construction. Groups added after this point are not shown.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			if (!m_Built)
			{
				m_Built = true;
				BuildGroups();
			}
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			CenterPanel();
		}

		/// <summary>
		/// Called by the hosting form when its title bar changes; the groups are centred again
		/// and repainted.
		/// </summary>
		public void OnTitleBarChanged(EventArgs e)
		{
			if (!m_Built)
				return;
			CenterPanel();
			Invalidate(true);
		}

		private void CenterPanel()
		{
			Size size = m_PanelCenter.Size;
			// Half of the spare space, clamped at zero. Example: client width 800 and panel width
			// 500 give x = 150. A panel 900 wide gives x = 0, so it starts at the left edge and
			// the rest is reached by scrolling.
			int x = Math.Max(0, (ClientSize.Width - size.Width) / 2);
			int y = Math.Max(0, (ClientSize.Height - size.Height) / 2);
			// `AutoScrollPosition` is zero or negative once scrolled, so adding it keeps the panel
			// at the same place in the scrolled content.
			m_PanelCenter.Location = new Point(x + AutoScrollPosition.X, y + AutoScrollPosition.Y);
		}

		private void BuildGroups()
		{
			// Layout is suspended so the groups panel is measured once after all groups are added,
			// not once per group.
			m_GroupsPanel.SuspendLayout();
			try
			{
				foreach (Control c in m_GroupsPanel.Controls)
				{
					c.Dispose();
				}
				m_GroupsPanel.Controls.Clear();
				foreach (Group group in Items)
				{
					m_GroupsPanel.Controls.Add(CreateGroupControl(group));
				}
			}
			finally
			{
				m_GroupsPanel.ResumeLayout(true);
			}
			// Forces `OnLayout`, and so `CenterPanel`, with the groups panel's new size.
			PerformLayout();
		}

		private Control CreateGroupControl(Group group)
		{
			// A single column stacks the optional caption above the items panel. `Tag` keeps the
			// group the panel was built from.
			TableLayoutPanel panel = new TableLayoutPanel
			{
				AutoSize = true,
				AutoSizeMode = AutoSizeMode.GrowAndShrink,
				ColumnCount = 1,
				Margin = new Padding(12),
				BackColor = Color.Transparent,
				Tag = group,
			};

			if (!string.IsNullOrEmpty(group.Caption))
			{
				Label caption = new Label
				{
					Text = group.Caption,
					AutoSize = true,
					Font = new Font(Font.FontFamily, Font.Size * 1.5f, FontStyle.Regular),
					ForeColor = SystemColors.HotTrack,
					Margin = new Padding(3, 3, 3, 9),
				};
				panel.Controls.Add(caption);
			}

			FlowLayoutPanel itemsPanel = new FlowLayoutPanel
			{
				AutoSize = true,
				AutoSizeMode = AutoSizeMode.GrowAndShrink,
				FlowDirection = group.Direction,
				WrapContents = false,
				BackColor = Color.Transparent,
				Anchor = GetAnchor(group.Align),
			};
			// One tooltip per group, shared by the group panel and its image buttons. It is
			// disposed together with the panel.
			ToolTip toolTip = new ToolTip();
			if (!string.IsNullOrEmpty(group.ToolTip))
			{
				toolTip.SetToolTip(panel, group.ToolTip);
			}
			foreach (GroupItem item in group.Items)
			{
				Control c = CreateItemControl(item, toolTip);
				if (c != null)
				{
					itemsPanel.Controls.Add(c);
				}
			}
			panel.Controls.Add(itemsPanel);
			panel.Disposed += (s, e) => toolTip.Dispose();
			return panel;
		}

		/// <summary>
		/// In the one-column table, a control anchored only to `Top` is centred horizontally in its
		/// cell. `Top` with `Right` right-aligns it, and anything else left-aligns it.
		/// </summary>
		private static AnchorStyles GetAnchor(GroupAlign align)
		{
			switch (align)
			{
				case GroupAlign.Center: return AnchorStyles.Top;
				case GroupAlign.Right: return AnchorStyles.Top | AnchorStyles.Right;
				default: return AnchorStyles.Top | AnchorStyles.Left;
			}
		}

		private Control CreateItemControl(GroupItem item, ToolTip toolTip)
		{
			Control c;
			switch (item.ItemType)
			{
				case GroupItemType.ImageLink:
					{
						LinkControl link = new LinkControl();
						link.Text = item.Caption;
						link.Image = item.Image;
						link.ToolTip = item.ToolTip;
						link.LinkClicked += (s, e) => item.PerformClick(s, e);
						c = link;
						break;
					}
				case GroupItemType.ListItem:
					{
						ListItemControl listItem = new ListItemControl();
						listItem.Title = item.Caption;
						// List items show the item's tooltip text as their visible description.
						listItem.Description = item.ToolTip;
						listItem.Image = item.Image;
						listItem.LinkClicked += (s, e) => item.PerformClick(s, e);
						c = listItem;
						break;
					}
				case GroupItemType.ImageButton:
					{
						ImageButton button = new ImageButton();
						button.ImageText = item.Caption;
						button.Image = item.Image;
						button.ImageAlign = item.ImageAlignment;
						button.FlatStyle = FlatStyle.Flat;
						button.FlatAppearance.BorderSize = 0;
						// Matches the centre panel's background, so together with the flat,
						// borderless style only the image and text show.
						button.BackColor = m_PanelCenter.BackColor;
						button.Click += (s, e) => item.PerformClick(s, e);
						if (!string.IsNullOrEmpty(item.ToolTip))
						{
							toolTip.SetToolTip(button, item.ToolTip);
						}
						c = button;
						break;
					}
				case GroupItemType.Separator:
					c = new Label { AutoSize = false, Height = 2, Width = 200, BorderStyle = BorderStyle.Fixed3D, Margin = new Padding(3, 6, 3, 6) };
					break;
				case GroupItemType.TagControl:
					// The item supplies its own control. A `Tag` that is not a `Control` yields
					// null, and the caller then skips the item.
					c = item.Tag as Control;
					break;
				default:
					c = new Label { Text = item.Caption, AutoSize = true, ForeColor = SystemColors.GrayText };
					break;
			}
			// An empty `Size` keeps each control's own or automatic size. Any other size overrides
			// it.
			if (c != null && !item.Size.IsEmpty)
			{
				c.Size = item.Size;
			}
			return c;
		}
	}
}
