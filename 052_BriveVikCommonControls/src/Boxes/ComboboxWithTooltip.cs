/*
 * Shows a per-item tooltip while the drop-down list is open. A ToolTip exists only between
 * DropDown and DropDownClosed. Each time a selected item is drawn, TooltipRequested supplies its
 * text, and ShowTooltipDelayed shows it just below the item's right edge, through Deferrer when
 * the delay is nonzero. m_ttText and m_ttLocation carry the text and position from the request to
 * the deferred show.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Boxes
{
	public class ComboboxWithTooltip : ImageComboBox
	{
		public class TooltipRequestedArgs : EventArgs
		{
			public string TooltipText { get; set; }

			public int ComboItemIndex { get; private set; }

			public TooltipRequestedArgs(int comboItemIndex)
			{
				ComboItemIndex = comboItemIndex;
			}
		}

		public delegate void TooltipRequestedHandler(object sender, TooltipRequestedArgs e);

		private ToolTip m_tt;

		private string m_ttText;

		private Point m_ttLocation;

		[DefaultValue(1000)]
		public int InitialDelay { get; set; } = 1000;


		public ComboboxWithTooltip()
		{
			DropDownClosed += ComboboxWithTooltip_DropDownClosed;
			DropDown += ComboboxWithTooltip_DropDown;
		}

		private void ComboboxWithTooltip_DropDown(object sender, EventArgs e)
		{
			if (m_tt == null)
			{
				m_tt = new ToolTip();
				// The delay is read only when the tooltip is created, so a change to InitialDelay
				// takes effect at the next drop-down.
				m_tt.InitialDelay = InitialDelay;
			}
		}

		private void ComboboxWithTooltip_DropDownClosed(object sender, EventArgs e)
		{
			if (m_tt != null)
			{
				m_tt.Hide(this);
				// Disposing and nulling turns any pending delayed show into a no-op, since
				// ShowTooltipDelayed checks for null.
				m_tt.Dispose();
				m_tt = null;
			}
		}

		protected override void DrawComboItem(DrawItemEventArgs e)
		{
			base.DrawComboItem(e);
			if (base.DroppedDown)
			{
				// An unselected item is reported as -1, which hides the tooltip without raising
				// the event.
				int comboItemIndex = -1;
				if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
				{
					comboItemIndex = e.Index;
				}
				RaiseTooltipRequested(e.Bounds, comboItemIndex);
			}
		}

		public event TooltipRequestedHandler TooltipRequested;

		private void RaiseTooltipRequested(Rectangle bounds, int comboItemIndex)
		{
			if (TooltipRequested == null || m_tt == null)
			{
				return;
			}
			TooltipRequestedArgs e = new TooltipRequestedArgs(comboItemIndex);
			if (comboItemIndex >= 0)
			{
				TooltipRequested(this, e);
			}
			m_ttLocation = Point.Empty;
			if (comboItemIndex >= 0 && !string.IsNullOrEmpty(e.TooltipText))
			{
				m_ttText = e.TooltipText;
				// Item bounds ending at x=150, y=40 place the tooltip at (140, 43) in this
				// control's coordinates.
				m_ttLocation = new Point(bounds.Right - 10, bounds.Bottom + 3);
				if (m_tt.InitialDelay == 0)
				{
					ShowTooltipDelayed();
				}
				else
				{
					// The text is read when the timer fires, so a later request replaces what a
					// pending show displays.
					Deferrer.ExecuteDelayed(ShowTooltipDelayed, m_tt.InitialDelay);
				}
			}
			else
			{
				m_ttText = null;
				m_tt.Hide(this);
			}
		}

		private void ShowTooltipDelayed()
		{
			if (m_tt != null)
			{
				if (string.IsNullOrEmpty(m_ttText))
				{
					m_tt.Hide(this);
				}
				else
				{
					m_tt.Show(m_ttText, this, m_ttLocation.X, m_ttLocation.Y);
				}
			}
		}
	}
}
