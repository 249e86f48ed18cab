using System;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;

namespace BriveVik.Easymap.App.Theming.Crownwood
{
	/// <summary>
	/// Button of the tab strip (close, add, scroll) in the colours of the current colour scheme:
	/// the tab background, and the focused tab colours while the mouse is over it.
	/// </summary>
	internal class EMTabButtonWithStyle : ButtonWithStyle
	{
		private readonly EMTabControl m_Owner;

		public EMTabButtonWithStyle(EMTabControl owner)
		{
			m_Owner = owner;
			ApplyColors();
		}

		private void ApplyColors()
		{
			var tabs = BriveVik.Theming.GlobalColorScheme.Current.Tabs;
			BackColor = tabs.Default.Background;
			ForeColor = tabs.Default.Foreground;
			FlatAppearance.MouseOverBackColor = tabs.Focused.Background;
			FlatAppearance.MouseDownBackColor = tabs.Focused.Background;
		}

		protected override void OnPaint(PaintEventArgs pevent)
		{
			// The scheme may have changed since the button was made.
			ApplyColors();
			base.OnPaint(pevent);
		}
	}
}
