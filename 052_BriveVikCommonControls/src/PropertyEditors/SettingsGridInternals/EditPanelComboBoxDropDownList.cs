using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.Graphics;
using BriveVik.Common.UIElements;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.PropertyEditors.SettingsGridInternals
{
	/// <summary>
	/// Dropdown liste
	/// </summary>
	public class EditPanelComboBoxDropDownList : TypeDescriptionList
	{
		/// <summary>
		/// Dropdown-Image
		/// </summary>
		private Size _dropDownImageSize;
		private IContainer components;

		/// <summary>
		/// konstruktor
		/// </summary>
		public EditPanelComboBoxDropDownList()
		{
			InitializeComponent();
			// Without integral height the list keeps its given height instead of snapping to whole
			// rows.
			ListBox.IntegralHeight = false;
		}

		/// <summary>
		/// Backcolor
		/// </summary>
		/// <param name="e">Event</param>
		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
			if (ListBox != null)
			{
				ListBox.BackColor = this.BackColor;
			}
		}

		/// <summary>
		/// Forecolor
		/// </summary>
		/// <param name="e">Event</param>
		protected override void OnForeColorChanged(EventArgs e)
		{
			base.OnForeColorChanged(e);
			if (ListBox != null)
			{
				ListBox.ForeColor = this.ForeColor;
			}
		}

		/// <summary>
		/// Imagesize
		/// </summary>
		public Size DropDownImageSize
		{
			get
			{
				return _dropDownImageSize;
			}
			set
			{
				_dropDownImageSize = value;
			}
		}

		#region Owner draw

		/// <summary>
		/// OnDrawItemBackground
		/// </summary>
		/// <param name="e">The <see cref="System.Windows.Forms.DrawItemEventArgs"/> instance containing the event data.</param>
		/// <param name="isSelectedItem">if set to <c>true</c> [is selected item].</param>
		protected override void OnDrawItemBackground(DrawItemEventArgs e, bool isSelectedItem)
		{
			Color backColor = this.BackColor;
			if (isSelectedItem)
			{
				// The selected row only shifts the background by 10 from BackColor rather than
				// using the system highlight.
				backColor = backColor.Extremize(10);
			}
			using (SolidBrush backgroundBrush = new SolidBrush(backColor))
			{
				e.Graphics.FillRectangle(backgroundBrush, e.Bounds);
			}
		}

		/// <summary>
		/// Owner draw
		/// </summary>
		/// <param name="e">DrawItemEventArgs</param>
		/// <param name="item">Einzuzeichnendes Element</param>
		/// <param name="isSelectedItem">Ausgewählt?</param>
		protected override void OnDrawItem(System.Windows.Forms.DrawItemEventArgs e, object item, bool isSelectedItem)
		{
			// The chosen foreground brush is not used below; the text is drawn with e.ForeColor.
			Drawing.Brush foreground = new Drawing.SolidBrush(e.ForeColor.FromGDI());
			if (isSelectedItem)
			{
				foreground = Drawing.SystemBrushes.HighlightText;
			}
			TypeDescription td = this.Descriptor.GetTypeDescription(item, null, default(Drawing.Size), false);
			// Items without a type description are left with only their background.
			if (td == null)
				return;

			Rectangle trect = e.Bounds;
			if (td.IconProvider != null)
			{
				IconProviderArgs ipa = new IconProviderArgs(DropDownImageSize.FromGDI(), e.BackColor.FromGDI(), Drawing.Winforms.WinformsFactory.Default);
				Drawing.IImage icon = td.IconProvider.GetIcon(ipa);
				// The icon is vertically centered with a 2 pixel left margin; for bounds height 20
				// and image height 16, it sits 2 pixels below the row top.
				Point iconLocation = new Point(2, e.Bounds.Top + (e.Bounds.Height - DropDownImageSize.Height) / 2);
				Rectangle iconRect = new Rectangle(iconLocation, DropDownImageSize);
				if (icon != null)
				{
					e.Graphics.DrawImage(icon.ToGDI(), iconRect);
					// Text starts 2 pixels right of the icon; with a 16 pixel image, the offset is
					// 2 + 16 + 2 = 20.
					int txtoffset = iconRect.Right + 2;
					trect.X += txtoffset;
					trect.Width -= txtoffset;
				}
			}

            // TextRenderer
            TextRenderer.DrawText(e.Graphics, td.Caption,e.Font, trect, e.ForeColor, TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter);
        }

		#endregion
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		}

		#endregion
	}
}
