/*
 * Builds a fixed-size drop-down panel for choosing a brush: a no-fill button, a grid of colour
 * cells, a button for the system colour dialog and an optional button for the brush edit form.
 * Every choice goes through Pick, which stores the brush before raising ColorPicked, so handlers
 * already read the new Brush. UpdateLayout stacks the visible parts from top to bottom and sizes
 * the control to fit them. It runs in the constructor, after AllowedBrushTypes or HideNoColor
 * change which buttons show, and from GetPreferredSize. Setting Brush only seeds the two dialogs
 * and does not change what is displayed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Controls.TypeEditors.Forms;
using BriveVik.Common.Graphics;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.TypeEditors.Controls
{
	/// <summary>
	/// Colour palette shown in the drop-down of brush and colour editors: a "no fill" button, a
	/// grid of standard colours, "more colours" (colour dialog) and, when the allowed brush types go
	/// beyond solid colours, "fill effects" (<see cref="BrushEditForm"/>). Picking anything sets
	/// <see cref="Brush"/> and raises <see cref="ColorPicked"/>.
	/// </summary>
	[ToolboxItem(false)]
	public class BrushPicker : UserControl
	{
		/// <summary>
		/// These are pixel metrics. A cell step is CellSize + CellGap = 21, so 8 columns make the
		/// palette 8 * 21 - 3 = 165 pixels wide.
		/// </summary>
		private const int Columns = 8;
		private const int CellSize = 18;
		private const int CellGap = 3;
		private const int ButtonHeight = 24;

		/// <summary>
		/// The colours are written as 0xRRGGBB with no alpha byte. The 40 entries fill 5 rows of
		/// Columns, and their order is the cell order: left to right, then top to bottom.
		/// </summary>
		private static readonly int[] PaletteArgb =
		{
			0x000000, 0x993300, 0x333300, 0x003300, 0x003366, 0x000080, 0x333399, 0x333333,
			0x800000, 0xFF6600, 0x808000, 0x008000, 0x008080, 0x0000FF, 0x666699, 0x808080,
			0xFF0000, 0xFF9900, 0x99CC00, 0x339966, 0x33CCCC, 0x3366FF, 0x800080, 0x969696,
			0xFF00FF, 0xFFCC00, 0xFFFF00, 0x00FF00, 0x00FFFF, 0x00CCFF, 0x993366, 0xC0C0C0,
			0xFF99CC, 0xFFCC99, 0xFFFF99, 0xCCFFCC, 0xCCFFFF, 0x99CCFF, 0xCC99FF, 0xFFFFFF
		};

		private readonly Button m_btnNoColor;
		private readonly Button m_btnMoreColors;
		private readonly Button m_btnEffects;
		private readonly Panel m_palette;
		private BriveVik.Drawing.Brush m_brush;
		private BrushTypes m_allowedBrushTypes = BrushTypes.AllSolidBrushes | BrushTypes.HatchBrush | BrushTypes.GradientBrush | BrushTypes.TextureBrush;
		private bool m_noColorHidden;

		public BrushPicker()
		{
			m_btnNoColor = new Button();
			m_btnNoColor.Text = BrushPicker_Resources.KeineFuellung;
			m_btnNoColor.UseVisualStyleBackColor = true;
			m_btnNoColor.Click += BtnNoColor_Click;

			m_palette = new PalettePanel();
			for (int i = 0; i < PaletteArgb.Length; i++)
			{
				Button cell = new Button();
				cell.FlatStyle = FlatStyle.Flat;
				cell.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
				// The table values have no alpha byte and would be fully transparent, so alpha is
				// forced to 255.
				cell.BackColor = System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(PaletteArgb[i]));
				cell.Size = new System.Drawing.Size(CellSize, CellSize);
				// Cell i sits at column i % Columns and row i / Columns, so for i = 9 it lands at
				// (21, 21).
				cell.Location = new System.Drawing.Point((i % Columns) * (CellSize + CellGap), (i / Columns) * (CellSize + CellGap));
				cell.TabStop = false;
				cell.Click += Cell_Click;
				m_palette.Controls.Add(cell);
			}

			m_btnMoreColors = new Button();
			m_btnMoreColors.Text = BrushPicker_Resources.WeitereFarben;
			m_btnMoreColors.UseVisualStyleBackColor = true;
			m_btnMoreColors.Click += BtnMoreColors_Click;

			m_btnEffects = new Button();
			m_btnEffects.Text = BrushPicker_Resources.Fuelleffekte;
			m_btnEffects.UseVisualStyleBackColor = true;
			m_btnEffects.Click += BtnEffects_Click;

			Controls.Add(m_btnNoColor);
			Controls.Add(m_palette);
			Controls.Add(m_btnMoreColors);
			Controls.Add(m_btnEffects);
			// Padding must be set before UpdateLayout, because UpdateLayout starts placing parts
			// at Padding.Left and Padding.Top.
			Padding = new Padding(4);
			UpdateLayout();
		}

		/// <summary>The brush picked; null stands for no fill.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BriveVik.Drawing.Brush Brush
		{
			get { return m_brush; }
			set { m_brush = value; }
		}

		/// <summary>The kinds of brush that may be picked.</summary>
		public BrushTypes AllowedBrushTypes
		{
			get { return m_allowedBrushTypes; }
			set
			{
				m_allowedBrushTypes = value;
				UpdateLayout();
			}
		}

		/// <summary>Text of the "no fill" button.</summary>
		public string TransparentButtonText
		{
			get { return m_btnNoColor.Text; }
			set { m_btnNoColor.Text = value; }
		}

		/// <summary>Whether the "fill effects" button is offered.</summary>
		public virtual bool ShowEffectsButton
		{
			// This is true when any non-solid kind is allowed, so a set of only solid brushes
			// hides the button.
			get { return (m_allowedBrushTypes & (BrushTypes.HatchBrush | BrushTypes.GradientBrush | BrushTypes.TextureBrush)) != 0; }
		}

		/// <summary>Raised when the user picked a brush (or no fill).</summary>
		public event EventHandler ColorPicked;

		/// <summary>Removes the "no fill" button.</summary>
		public void HideNoColor()
		{
			m_noColorHidden = true;
			UpdateLayout();
		}

		protected virtual void OnColorPicked()
		{
			if (ColorPicked != null)
				ColorPicked(this, EventArgs.Empty);
		}

		private void UpdateLayout()
		{
			int width = Columns * (CellSize + CellGap) - CellGap;
			// The division rounds up: (40 + 7) / 8 = 5 rows, which makes the palette 5 * 21 - 3 =
			// 102 pixels high.
			int rows = (PaletteArgb.Length + Columns - 1) / Columns;
			int x = Padding.Left;
			int y = Padding.Top;
			m_btnNoColor.Visible = !m_noColorHidden;
			if (m_btnNoColor.Visible)
			{
				m_btnNoColor.SetBounds(x, y, width, ButtonHeight);
				y += ButtonHeight + CellGap;
			}
			m_palette.SetBounds(x, y, width, rows * (CellSize + CellGap) - CellGap);
			y += m_palette.Height + CellGap;
			m_btnMoreColors.SetBounds(x, y, width, ButtonHeight);
			y += ButtonHeight + CellGap;
			m_btnEffects.Visible = ShowEffectsButton;
			if (m_btnEffects.Visible)
			{
				m_btnEffects.SetBounds(x, y, width, ButtonHeight);
				y += ButtonHeight + CellGap;
			}
			// Each placed part adds its height plus CellGap to y, so the last gap is subtracted
			// here. With every part shown and padding 4, y ends at 190, the height is 190 - 3 + 4
			// = 191 and the width is 165 + 8 = 173. Without the effects button the height is 164.
			Size = new System.Drawing.Size(width + Padding.Horizontal, y - CellGap + Padding.Bottom);
		}

		public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
		{
			// The layout is recomputed first so the returned size matches the current button
			// visibility; proposedSize is ignored.
			UpdateLayout();
			return Size;
		}

		private void Pick(BriveVik.Drawing.Brush brush)
		{
			m_brush = brush;
			OnColorPicked();
		}

		private void BtnNoColor_Click(object sender, EventArgs e)
		{
			Pick(null);
		}

		private void Cell_Click(object sender, EventArgs e)
		{
			// The colour is taken from the clicked cell's own BackColor, so no index into the
			// table is needed.
			Pick(new BriveVik.Drawing.SolidBrush(((Control)sender).BackColor.FromGDI()));
		}

		private void BtnMoreColors_Click(object sender, EventArgs e)
		{
			using (ColorDialog dlg = new ColorDialog())
			{
				dlg.FullOpen = true;
				// If the current brush is solid, its colour seeds the dialog; any other brush, or
				// none, leaves the dialog's default colour.
				BriveVik.Drawing.SolidBrush solid = m_brush as BriveVik.Drawing.SolidBrush;
				if (solid != null)
					dlg.Color = solid.Color.ToGDI();
				if (dlg.ShowDialog(FindForm()) == DialogResult.OK)
					Pick(new BriveVik.Drawing.SolidBrush(dlg.Color.FromGDI()));
			}
		}

		/// <summary>The palette; theming leaves its colour cells as they are.</summary>
		private class PalettePanel : Panel
		{
			/// <summary>
			/// Runs once, before the first PalettePanel is created, and registers the type with the
			/// ambient theming.
			/// </summary>
			static PalettePanel()
			{
				BriveVik.Theming.Winforms.AmbientColorTheming.ExceptChildsFromTheming(typeof(PalettePanel));
			}
		}

		private void BtnEffects_Click(object sender, EventArgs e)
		{
			using (BrushEditForm dlg = new BrushEditForm())
			{
				// The form receives the same allowed kinds and the current brush. If the form is
				// cancelled, Brush stays as it was and no event is raised.
				dlg.AllowedTypes = m_allowedBrushTypes;
				dlg.Pinsel = m_brush;
				if (dlg.ShowDialog(FindForm()) == DialogResult.OK)
					Pick(dlg.Pinsel);
			}
		}
	}
}
