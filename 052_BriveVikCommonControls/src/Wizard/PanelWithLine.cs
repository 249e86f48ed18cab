/*
 * Panel that draws optional one-pixel lines in ForeColor along any of its four edges, each
 * switched by its own property. All lines are drawn on top of the normal panel painting.
 */
using System.Windows.Forms;
using System.Drawing;

namespace BriveVik.Common.Controls.Wizard
{
	/// <summary>
	/// Description of PanelWithLine.
	/// </summary>
	public class PanelWithLine : Panel
	{
		public PanelWithLine()
		{
			// UserPaint makes OnPaint draw the panel. OptimizedDoubleBuffer paints through an
			// off-screen buffer.
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
		}
		
		[System.ComponentModel.Category("Appearance")]
		public bool DrawLeftLine { get { return drawLeftLine; } set { drawLeftLine = value; } }
		
		[System.ComponentModel.Category("Appearance")]
		public bool DrawTopLine { get { return drawTopLine; } set { drawTopLine = value; } }
		
		[System.ComponentModel.Category("Appearance")]
		public bool DrawRightLine { get { return drawRightLine; } set { drawRightLine = value; } }
		
		[System.ComponentModel.Category("Appearance")]
		public bool DrawBottomLine { get { return drawBottomLine; } set { drawBottomLine = value; } }
		
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			
			// A new pen is made on every paint and disposed at the end of it.
			Pen pen = new Pen(this.ForeColor);
			if(drawTopLine)
			{
				e.Graphics.DrawLine(pen, 0, 0, this.Width, 0);
			}
			if(drawLeftLine)
			{
				e.Graphics.DrawLine(pen, 0, 0, 0, this.Height);
			}
			if(drawRightLine)
			{
				// Right and bottom lines use Width-1 and Height-1 because Width and Height lie
				// just outside the drawable area, e.g. a panel 100 wide gets its right line at
				// x=99.
				e.Graphics.DrawLine(pen, this.Width-1, 0, this.Width-1, this.Height);
			}
			if(drawBottomLine)
			{
				e.Graphics.DrawLine(pen, 0, this.Height-1, this.Width, this.Height-1);
			}
			pen.Dispose();
		}
		
		private bool drawTopLine = false;
		private bool drawLeftLine = false;
		private bool drawRightLine = false;
		private bool drawBottomLine = false;
	}
}
