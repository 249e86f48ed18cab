using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Drawing.Winforms;
using BriveVik.Theming.Winforms;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Controls.Textfields;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.Graphics;
using BriveVik.Common.UIElements;

namespace BriveVik.Common.Controls.PropertyEditors.SettingsGridInternals
{
	/// <summary>
	/// Eigene ComboBox für das SettingsGrid
	/// </summary>
	class EditPanelComboBox : TypeDescriptionComboBoxFlat2
	{
		#region ArrowDisplayStyles

		/// <summary>
		/// Anzeigestile des Pfeils
		/// </summary>
		public enum ArrowDisplayStyles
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
		/// Breite der Dropdown Liste
		/// </summary>
		private int _dropDownWidth;

		private Size _dropDownImageSize;

		/// <summary>
		/// Mauszeiger über dem Control?
		/// </summary>
		private bool _hover;

		/// <summary>
		/// Breite der Dropdown Liste
		/// </summary>
		public int DropDownWidth
		{
			get
			{
				return _dropDownWidth;
			}
			set
			{
				_dropDownWidth = value;
			}
		}

		private EditPanelComboBoxDropDownList EditPanelComboBoxDropDownList
		{
			get
			{
				// Null whenever no drop-down exists yet or it is of another type; every caller
				// checks for null.
				return DropDownControl as EditPanelComboBoxDropDownList;
			}
		}

		public Size DropDownImageSize
		{
			get
			{
				return _dropDownImageSize;
			}
			set
			{
				_dropDownImageSize = value;
				// A list that already exists gets the new size at once; a later list gets it at
				// creation.
				if (EditPanelComboBoxDropDownList != null)
				{
					EditPanelComboBoxDropDownList.DropDownImageSize = DropDownImageSize;
				}
			}
		}

		/// <summary>
		/// Arrow display style
		/// </summary>
		[DefaultValue(ArrowDisplayStyles.System)]
		public ArrowDisplayStyles ArrowDisplayStyle
		{
			get;
			set;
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
		/// Backcolor anpassen
		/// </summary>
		/// <param name="e">Argument</param>
		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
			// The drop-down list follows the combo box colors so the open list matches the box.
			if (EditPanelComboBoxDropDownList != null)
			{
				EditPanelComboBoxDropDownList.BackColor = this.BackColor;
			}
		}


		/// <summary>
		/// Forecolor anpassen
		/// </summary>
		/// <param name="e">Argument</param>
		protected override void OnForeColorChanged(EventArgs e)
		{
			base.OnForeColorChanged(e);
			if (EditPanelComboBoxDropDownList != null)
			{
				EditPanelComboBoxDropDownList.ForeColor = this.ForeColor;
			}
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			_hover = true;
			base.OnMouseEnter(e);
			// Invalidate repaints the arrow in its hover or normal state.
			this.Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			_hover = false;
			base.OnMouseLeave(e);
			this.Invalidate();
		}

		#region DropDown control creation and attachment 
		/// <summary>
		/// Erstellung der DropdownControl
		/// </summary>
		/// <returns>DropdownControl</returns>
		protected override IDropDownControl CreateIDropDownControl()
		{
			// The new list takes over image size, colors and font at creation; later color changes
			// are passed on by the change handlers.
			EditPanelComboBoxDropDownList epddl = new EditPanelComboBoxDropDownList();
			epddl.DropDownImageSize = DropDownImageSize;
			epddl.BackColor = this.BackColor;
			epddl.ForeColor = this.ForeColor;
			epddl.Font = this.Font;
			return epddl;
		}

		/// <summary>
		/// DropDownControl an den Editor anschließen
		/// </summary>
		protected override void AttachDropDownControl()
		{
			base.AttachDropDownControl();
			if (DropDownControl != null)
			{
				// The handler is removed in DetachDropDownControl, so a re-attached list never
				// fires ComboClosed twice.
				DropDownControl.VisibleChanged += new EventHandler(Epddl_VisibleChanged);
			}
		}

		/// <summary>
		/// DropDownControl von Editor trennen
		/// </summary>
		protected override void DetachDropDownControl()
		{
			if (DropDownControl != null)
			{
				DropDownControl.VisibleChanged -= new EventHandler(Epddl_VisibleChanged);
			}
			base.DetachDropDownControl();
		}
		#endregion


		/// <summary>
		/// Größe
		/// </summary>
		public override Size GetPreferredSize(System.Drawing.Size proposedSize)
		{
			Size size = base.GetPreferredSize(proposedSize);
			// The preferred size is always one scroll bar arrow, whatever the proposed size, so
			// the box shows only its arrow.
			size.Width = SystemInformation.HorizontalScrollBarArrowWidth;
			size.Height = SystemInformation.VerticalScrollBarArrowHeight;
			return size;
		}

		#region DropdownControl dimensions

		/// <summary>
		/// Ermittelt die Breite des Ctrl für Dropdown-Elemente
		/// </summary>
		/// <param name="ctl">Ctrl</param>
		/// <param name="preferredWidth">Bevorzugte Größe</param>
		/// <returns>Breite</returns>
		protected override int GetDropDownWidth(Control ctl, int preferredWidth)
		{
			// The preferred width is ignored; the list is always DropDownWidth wide.
			return DropDownWidth;
		}

		/// <summary>
		/// Position der Dropdown-Liste
		/// </summary>
		/// <param name="ctl">Ctrl</param>
		/// <returns>Position</returns>
		protected override Point GetDropDownLocation(Control ctl)
		{
			// The list lines up with the right edge of the box and opens below it; with
			// DropDownWidth wider than the box, left goes negative and the list reaches left of
			// the box.
			int left = this.Width - DropDownWidth;
			int top = this.Height;
			return new Point(left, top);
		}


		#endregion

		#region Custom drawing
		/// <summary>
		/// Ownerdraw
		/// </summary>
		/// <param name="e">Argument</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			using (SolidBrush backgroundColor = new SolidBrush(BackColor))
			{
				e.Graphics.FillRectangle(backgroundColor, this.ClientRectangle);
			}
			Rectangle rectDropdown = this.ClientRectangle;
			UIElementItemStates state = StateEx;

			// The arrow is drawn pressed while the Selected state flag is set.
			if (UseTheming)
				DropDownArrowRenderer.RenderDropDownArrowThemed(e.Graphics, rectDropdown, _hover, (state & UIElementItemStates.Selected) == UIElementItemStates.Selected, this.Enabled, ArrowDisplayStyle == ArrowDisplayStyles.Slight, ForeColor, BackColor);
			else
				DropDownArrowRenderer.RenderDropDownArrow(e.Graphics, rectDropdown, _hover, (state & UIElementItemStates.Selected) == UIElementItemStates.Selected, this.Enabled, ArrowDisplayStyle == ArrowDisplayStyles.Slight);
		}
		#endregion

		#region Keyboard events
		/// <summary>
		/// Keyevents
		/// </summary>
		/// <param name="e">KeyEvent</param>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			System.Collections.IEnumerable list = DataSource as System.Collections.IEnumerable;
			if (list == null)
			{
				return;
			}
			// Typing a character selects the first item whose caption starts with it, using the
			// current culture and case.
			string keyChar = "" + e.KeyChar;
			foreach (object item in list)
			{
				TypeDescription typeDescription = this.Descriptor.GetTypeDescription(item, null, default(Drawing.Size), false);
				if (typeDescription != null)
				{
					// A null caption would throw here; captions of DropDownEntry items are set
					// from Text, which may be null.
					if (typeDescription.Caption.StartsWith(keyChar))
					{
						SelectedItem = item;
						return;
					}
				}
			}
		}
		#endregion

		#region Closed event

		/// <summary>
		/// Event auslösen, wenn ComboBox geschlossen wird
		/// </summary>
		public event EventHandler ComboClosed;

		/// <summary>
		/// Löst ComboClosed aus, wenn die Dropdown-Liste ausgeblendet wird
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Argument</param>
		private void Epddl_VisibleChanged(object sender, EventArgs e)
		{
			// ComboClosed fires only when the list becomes hidden, or when no list exists anymore.
			if ((!(DropDownControl?.Visible ?? false)) && ComboClosed != null)
			{
				ComboClosed(this, EventArgs.Empty);
			}
		}

		#endregion
	}
}
