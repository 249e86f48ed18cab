/*
 * Tool strip button that selects itself when the pointer enters, so hovering alone highlights it.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.PropertyEditors.SettingsGridInternals
{
	/// <summary>
	/// Toolstripbutton that receives focus upon mouseover
	/// </summary>
	class HighlightedToolstripButton : ToolStripButton
	{
		protected override void OnMouseEnter(EventArgs e)
		{
			// Selecting before the base call means MouseEnter subscribers already see the button
			// selected.
			this.Select();
			base.OnMouseEnter(e);
		}
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
		}
	}
}
