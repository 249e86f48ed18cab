using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;


using BriveVik.Common.Graphics;
using BriveVik.Drawing.Winforms;
using BriveVik.Theming.Winforms;

namespace BriveVik.Common.Controls.PropertyEditors.SettingsGridInternals
{
	/// <summary>
	/// Button auf EditPanel
	/// </summary>
	class EditPanelButton : Button
	{
		#region Button DisplayStyle

		/// <summary>
		/// Anzeigestile des Buttons
		/// </summary>
		public enum ButtonDisplayStyles
		{
			/// <summary>
			/// Darstellung im Systemstil
			/// </summary>
			System,
			/// <summary>
			/// Ein zarter Rand
			/// </summary>
			Slight,
			ForceFlat = Slight,
			Default = System
		}

		#endregion

		/// <summary>
		/// The text displayed by the control
		/// </summary>
		private string _ownerDrawText = null;
		/// <summary>
		/// Pressed?
		/// </summary>
		private bool _pressed;
		/// <summary>
		/// Hover?
		/// </summary>
		private bool _hover;
		/// <summary>
		/// Starts true, so visual styles are used until turned off.
		/// </summary>
		private bool _useVisualStyle = true;

		/// <summary>
		/// Text du Dropdown
		/// </summary>
		public static string DropDownArrow = "▼";
		/// <summary>
		/// Constructor
		/// </summary>
		public EditPanelButton() : base()
		{
			// UserPaint routes all drawing through OnPaint, which draws the text itself.
			this.SetStyle(ControlStyles.UserPaint, true);
		}

		/// <summary>
		/// Resizing
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
		}

		#region Properties
		/// <summary>
		/// Gets or sets the text
		/// </summary>
		public override string Text
		{
			// The text is kept in a private field and not passed to the base Button, so the base
			// painting never draws it; OnPaint draws it instead.
			get { return _ownerDrawText; }
			set { _ownerDrawText = value; OnTextChanged(EventArgs.Empty); Invalidate(); }
		}

		/// <summary>
		/// Gets or sets the whether to use the visual style of the button
		/// </summary>
		public bool UseVisualStyles
		{
			get
			{
				return _useVisualStyle;
			}
			set
			{
				// Setting the same value skips the repaint.
				if (value == UseVisualStyles)
					return;
				_useVisualStyle = value;
				Invalidate();
			}
		}
		#endregion

		/// <summary>
		/// Mouse down
		/// </summary>
		/// <param name="mevent">Event</param>
		protected override void OnMouseDown(MouseEventArgs mevent)
		{
			_pressed = true;
			base.OnMouseDown(mevent);
		}

		/// <summary>
		/// Mouse up
		/// </summary>
		/// <param name="mevent">Event</param>
		protected override void OnMouseUp(MouseEventArgs mevent)
		{
			_pressed = false;
			base.OnMouseUp(mevent);
		}

		/// <summary>
		/// Mouse hover
		/// </summary>
		/// <param name="e">Event</param>
		protected override void OnMouseEnter(EventArgs e)
		{
			_hover = true;
			base.OnMouseEnter(e);
		}

		/// <summary>
		/// Mouse hover
		/// </summary>
		/// <param name="e">Event</param>
		protected override void OnMouseLeave(EventArgs e)
		{
			_hover = false;
			// Leaving the button also clears the pressed state, so a drag off the button does not
			// leave it drawn pressed.
			_pressed = false;
			base.OnMouseLeave(e);
		}

		/// <summary>
		/// Thema benutzen?
		/// </summary>
		public bool UseTheming
		{
			get;
			set;
		}


		/// <summary>
		/// Anzeigestil
		/// </summary>
		[DefaultValue(ButtonDisplayStyles.System)]
		public ButtonDisplayStyles ButtonDisplayStyle
		{
			get;
			set;
		}


		/// <summary>
		/// Ownerdraw
		/// </summary>
		/// <param name="e">Argument</param>
		private void PaintDropDownBox(PaintEventArgs e)
		{
			using (SolidBrush backgroundColor = new SolidBrush(this.BackColor))
			{
				e.Graphics.FillRectangle(backgroundColor, this.ClientRectangle);
			}
			if (UseTheming)
				DropDownArrowRenderer.RenderDropDownArrowThemed(e.Graphics, this.ClientRectangle, _hover, _pressed, this.Enabled, ButtonDisplayStyle == ButtonDisplayStyles.Slight, ForeColor, BackColor);
			else
				DropDownArrowRenderer.RenderDropDownArrow(e.Graphics, this.ClientRectangle, _hover, _pressed, this.Enabled, ButtonDisplayStyle == ButtonDisplayStyles.Slight);
		}

		/// <summary>
		/// Ownerdraw
		/// </summary>
		/// <param name="e">Argument</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			// A button whose text equals DropDownArrow is drawn as a drop-down arrow box instead
			// of a push button.
			if (this.Text == DropDownArrow)
			{
				PaintDropDownBox(e);
				return;
			}
			if (UseVisualStyles && VisualStyleRenderer.IsSupported && VisualStyleInformation.IsEnabledByUser)
			{
				using (SolidBrush backgroundColor = new SolidBrush(this.BackColor))
				{
					e.Graphics.FillRectangle(backgroundColor, this.ClientRectangle);
				}
				Rectangle buttonRectangle = this.ClientRectangle;
				// Inflating by one pixel pushes the theme border just past the client area.
				buttonRectangle.Inflate(1, 1);
				Color textColor = this.ForeColor;
				VisualStyleElement element = VisualStyleElement.Button.PushButton.Normal;
				// Later checks win: disabled overrides pressed, which overrides hover.
				if (_hover)
				{
					element = VisualStyleElement.Button.PushButton.Hot;
				}
				if (_pressed)
				{
					element = VisualStyleElement.Button.PushButton.Pressed;
				}
				if (!this.Enabled)
				{
					element = VisualStyleElement.Button.PushButton.Disabled;
				}
				VisualStyleRenderer renderer = new VisualStyleRenderer(element);
				if (ButtonDisplayStyle == ButtonDisplayStyles.Slight)
				{
					// The Slight style draws only an etched frame, so the text keeps ForeColor
					// rather than the theme text color.
					renderer.DrawEdge(e.Graphics, buttonRectangle, Edges.Left | Edges.Top | Edges.Right | Edges.Bottom, EdgeStyle.Etched, EdgeEffects.Flat);
				}
				else
				{
					renderer.DrawBackground(e.Graphics, buttonRectangle, buttonRectangle);
					textColor = renderer.GetColor(ColorProperty.TextColor);
				}
				TextRenderer.DrawText(e.Graphics, _ownerDrawText, this.Font, this.ClientRectangle, textColor);
			}//if (VisualStyleRenderer.IsSupported && VisualStyleInformation.IsEnabledByUser)
			else
			{
				// Without visual styles the base paints the button face and the text is drawn on
				// top.
				base.OnPaint(e);
				TextRenderer.DrawText(e.Graphics, _ownerDrawText, this.Font, this.ClientRectangle, this.ForeColor);
			}
		}
	}
}
