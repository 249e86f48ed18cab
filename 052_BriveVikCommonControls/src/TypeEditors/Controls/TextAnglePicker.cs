/*
 * Lets the user set a whole-degree angle by dragging on a painted dial or by typing in a numeric
 * field, and keeps both in step through m_angle. Dial input passes through AngleFromPoint into the
 * Angle setter, which updates the field and repaints the dial. Typed values reach m_angle through
 * ValueChanged. Releasing a drag or pressing Enter in the field raises CloseRequested.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.TypeEditors.Controls
{
	/// <summary>
	/// Drop-down for a text angle in degrees: a dial to click or drag, and a numeric field.
	/// A click on the dial or Enter in the field raises <see cref="CloseRequested"/>.
	/// </summary>
	[ToolboxItem(false)]
	public class TextAnglePicker : UserControl
	{
		private readonly Panel panelDial;
		private readonly NumericUpDown numericAngle;
		private readonly Label labelGrad;
		private int m_angle;
		/// <summary>
		/// Only a left-button press on the dial sets this, so moves and releases without that press
		/// are ignored.
		/// </summary>
		private bool m_dragging;

		public TextAnglePicker()
		{
			panelDial = new DoubleBufferedPanel { Location = new Point(4, 4), Size = new Size(96, 96) };
			numericAngle = new NumericUpDown
			{
				Location = new Point(4, 104),
				Width = 64,
				Minimum = -360,
				Maximum = 360,
			};
			labelGrad = new Label { Text = "Grad", AutoSize = true, Location = new Point(72, 107) };

			panelDial.Paint += panelDial_Paint;
			panelDial.MouseDown += panelDial_MouseDown;
			panelDial.MouseMove += panelDial_MouseMove;
			panelDial.MouseUp += panelDial_MouseUp;
			numericAngle.ValueChanged += numericAngle_ValueChanged;
			numericAngle.KeyDown += numericAngle_KeyDown;

			Controls.Add(panelDial);
			Controls.Add(numericAngle);
			Controls.Add(labelGrad);
			Size = new Size(104, 132);
		}

		public event EventHandler CloseRequested;

		/// <summary>
		/// Angle in degrees, counter-clockwise.
		/// </summary>
		public int Angle
		{
			get { return m_angle; }
			set
			{
				m_angle = value;
				// The field accepts only -360 to 360, so the value is clamped before it is shown.
				// The inequality check skips assigning an unchanged value, which would raise a
				// needless ValueChanged.
				decimal v = Math.Max(numericAngle.Minimum, Math.Min(numericAngle.Maximum, value));
				if (numericAngle.Value != v)
					numericAngle.Value = v;
				panelDial.Invalidate();
			}
		}

		private void RequestClose()
		{
			if (CloseRequested != null)
				CloseRequested(this, EventArgs.Empty);
		}

		private int AngleFromPoint(Point pt)
		{
			var c = new PointF(panelDial.ClientSize.Width / 2f, panelDial.ClientSize.Height / 2f);
			// Screen y grows downward, so it is flipped to give a counter-clockwise angle measured
			// from the right. On a 96 x 96 dial, (48, 10) gives 90 and (48, 80) gives -90.
			double rad = Math.Atan2(c.Y - pt.Y, pt.X - c.X);
			int deg = (int)Math.Round(rad * 180.0 / Math.PI);
			// Snaps to steps of 15 degrees unless Shift is held.
			if ((ModifierKeys & Keys.Shift) == 0)
				deg = (int)(Math.Round(deg / 15.0) * 15);
			// With snapping, -8 becomes round(-0.53) * 15 = -15. Atan2 gives -180 to 180, so
			// negative angles are raised by 360: -90 becomes 270 and -15 becomes 345. The result
			// therefore stays within 0 to 359.
			if (deg < 0)
				deg += 360;
			return deg % 360;
		}

		private void panelDial_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
				return;
			m_dragging = true;
			Angle = AngleFromPoint(e.Location);
		}

		private void panelDial_MouseMove(object sender, MouseEventArgs e)
		{
			if (m_dragging)
				Angle = AngleFromPoint(e.Location);
		}

		private void panelDial_MouseUp(object sender, MouseEventArgs e)
		{
			if (!m_dragging)
				return;
			m_dragging = false;
			// The release point sets the final angle, which may differ from the angle at the last
			// move.
			Angle = AngleFromPoint(e.Location);
			RequestClose();
		}

		private void numericAngle_ValueChanged(object sender, EventArgs e)
		{
			// Writes m_angle directly rather than through Angle, so the field is not set again
			// from inside its own change event.
			m_angle = (int)numericAngle.Value;
			panelDial.Invalidate();
		}

		private void numericAngle_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				e.Handled = true;
				e.SuppressKeyPress = true;
				RequestClose();
			}
		}

		private void panelDial_Paint(object sender, PaintEventArgs e)
		{
			var g = e.Graphics;
			g.SmoothingMode = SmoothingMode.AntiAlias;
			// The ellipse is inset by 2 and shrunk by 5 so its 1-pixel outline stays inside the
			// client area.
			var r = new Rectangle(2, 2, panelDial.ClientSize.Width - 5, panelDial.ClientSize.Height - 5);
			g.FillEllipse(SystemBrushes.Window, r);
			g.DrawEllipse(SystemPens.ControlDark, r);
			var c = new PointF(r.Left + r.Width / 2f, r.Top + r.Height / 2f);
			float radius = r.Width / 2f;
			for (int a = 0; a < 360; a += 45)
			{
				double rad = a * Math.PI / 180.0;
				// A tick is drawn every 45 degrees, from 85 % of the radius out to the rim. The
				// sine is subtracted because screen y grows downward.
				var p1 = new PointF(c.X + (float)Math.Cos(rad) * radius * 0.85f, c.Y - (float)Math.Sin(rad) * radius * 0.85f);
				var p2 = new PointF(c.X + (float)Math.Cos(rad) * radius, c.Y - (float)Math.Sin(rad) * radius);
				g.DrawLine(SystemPens.ControlDark, p1, p2);
			}
			var state = g.Save();
			g.TranslateTransform(c.X, c.Y);
			// GDI+ rotates clockwise on screen, so the angle is negated to match AngleFromPoint.
			// The label and the pointer are then drawn along the rotated x axis, starting from the
			// centre.
			g.RotateTransform(-m_angle);
			using (var sf = new StringFormat { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center })
				g.DrawString("Text", Font, SystemBrushes.ControlText, 4, 0, sf);
			using (var pen = new Pen(SystemColors.Highlight, 2))
				g.DrawLine(pen, 0, 0, radius - 2, 0);
			g.Restore(state);
		}

		private class DoubleBufferedPanel : Panel
		{
			public DoubleBufferedPanel()
			{
				// DoubleBuffered is protected on Control, which is why this subclass exists; the
				// dial repaints on every drag move.
				DoubleBuffered = true;
			}
		}
	}
}
