/*
 * Carries what a content delegate needs to draw inside a combo box: target graphics, font, text
 * brush, content bounds, back colour and item state, all set once by the constructor.
 */
using BriveVik.Common.UIElements;
using System.Drawing;

namespace BriveVik.Common.Controls.Boxes
{
	using Graphics = System.Drawing.Graphics;

	public class DrawComboContentArgs
	{
		public Graphics Graphics
		{
			get;
			private set;
		}

		public Font Font
		{
			get;
			private set;
		}

		/// <summary>
		/// A brush, not a colour; DrawCombobox disposes it after the handler returns.
		/// </summary>
		public Brush ForeColor
		{
			get;
			private set;
		}

		public Rectangle Bounds
		{
			get;
			private set;
		}

		public Color BackColor
		{
			get;
			private set;
		}

		public UIElementItemStates State
		{
			get;
			private set;
		}

		public DrawComboContentArgs(Graphics g, Font font, Brush foreColor, Rectangle rectText, Color backColor, UIElementItemStates state)
		{
			Graphics = g;
			Font = font;
			ForeColor = foreColor;
			Bounds = rectText;
			BackColor = backColor;
			State = state;
		}
	}
}
