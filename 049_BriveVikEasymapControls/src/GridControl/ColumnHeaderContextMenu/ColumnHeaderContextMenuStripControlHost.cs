using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace BriveVik.Easymap.Controls.GridControl.ColumnHeaderContextMenu
{
	/// <summary>
	/// <see cref="ToolStripControlHost"/>, welches für ein <see cref="ColumnHeaderContextMenuStrip"/> ein <see cref="GridColumnHeaderDropDownControl"/> beherbergt.
	/// </summary>
	public class ColumnHeaderContextMenuStripControlHost : ToolStripControlHost
	{
		/// <summary>
		/// Erzeugt ein neues <see cref="ColumnHeaderContextMenuStripControlHost"/>
		/// </summary>
		public ColumnHeaderContextMenuStripControlHost(ColumnHeaderContextMenuStrip strip)
              : base(new GridColumnHeaderDropDownControl(strip))
		{
			// The hosted drop-down control is drawn on the strip's own background instead of a
			// solid fill.
			BackColor = System.Drawing.Color.Transparent;
			strip.Click += strip_Click;
		}

		/// <summary>
		/// When the strip is clicked while focus sits inside the hosted control, focus moves back
		/// to the strip itself.
		/// </summary>
		void strip_Click(object sender, System.EventArgs e)
		{
			if (GridColumnHeaderDropDownControl.ContainsFocus)
			{
				GridColumnHeaderDropDownControl.ColumnHeaderContextMenuStrip.Focus();
			}
		}



		/// <summary>
		/// Typed view of the hosted control; the cast always holds because the constructor passes a
		/// GridColumnHeaderDropDownControl to the base.
		/// </summary>
		public GridColumnHeaderDropDownControl GridColumnHeaderDropDownControl
		{
			get { return (GridColumnHeaderDropDownControl)this.Control; }
		}

		#region OnSubscribeControlEvents / OnUnsubscribeControlEvents
		/// <summary>
		/// Fängt Ereignisse aus dem zugrundeliegenden <see cref="GridColumnHeaderDropDownControl"/> ab.
		/// </summary>
		/// <param name="control">Das zugrundeliegende <see cref="GridColumnHeaderDropDownControl"/></param>
		protected override void OnSubscribeControlEvents(Control control)
		{
			base.OnSubscribeControlEvents(control);
		}
		/// <summary>
		/// Meldet die Ereignisse des zugrundeliegenden <see cref="GridColumnHeaderDropDownControl"/> ab.
		/// </summary>
		/// <param name="control">Das zugrundeliegende <see cref="GridColumnHeaderDropDownControl"/></param>
		protected override void OnUnsubscribeControlEvents(Control control)
		{
			base.OnUnsubscribeControlEvents(control);
		}
		#endregion




	}
}
