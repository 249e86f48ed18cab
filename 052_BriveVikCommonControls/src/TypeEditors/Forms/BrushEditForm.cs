/*
 * Lets the user build a solid, hatch or linear gradient brush on three tab pages and hands it back
 * through Pinsel. Setting Pinsel or AllowedTypes runs UpdatePages or ShowBrush, which rebuild the
 * visible pages and copy the brush's values into the controls of the page that matches its type.
 * Clicking OK drops the stored brush and creates a new one from the controls of whichever page is
 * selected. The result therefore follows the current tab, not the type of the brush that was
 * loaded.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Common.Controls.TypeEditors.Forms
{
	/// <summary>
	/// Dialog that edits a fill (<see cref="Pinsel"/>): a solid colour with its opacity, a hatch
	/// with fore and back colour, or a linear gradient of two colours at an angle. Only the pages
	/// of the kinds in <see cref="AllowedTypes"/> are offered.
	/// </summary>
	public class BrushEditForm : Form
	{
		private readonly TabControl tabControl;
		private readonly TabPage tabSolid;
		private readonly TabPage tabHatch;
		private readonly TabPage tabGradient;
		protected SolidColorPickerCombo solidColorPickerComboSolid;
		private readonly TrackBar trackBarAlpha;
		private readonly ListBox listHatchStyles;
		private readonly SolidColorPickerCombo solidColorPickerComboHatchFore;
		private readonly SolidColorPickerCombo solidColorPickerComboHatchBack;
		private readonly SolidColorPickerCombo solidColorPickerComboGradient1;
		private readonly SolidColorPickerCombo solidColorPickerComboGradient2;
		private readonly NumericUpDown numericAngle;
		private readonly Button btnOK;
		private readonly Button btnCancel;
		/// <summary>
		/// Every kind of fill is offered until AllowedTypes is set.
		/// </summary>
		private BrushTypes m_allowedTypes = BrushTypes.AllSolidBrushes | BrushTypes.HatchBrush | BrushTypes.GradientBrush;
		/// <summary>
		/// Written only by the Pinsel setter and by the OK handler; ShowBrush only reads it.
		/// </summary>
		private Brush m_pinsel;

		public BrushEditForm()
		{
			Text = "Füllung";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new System.Drawing.Size(360, 300);

			tabControl = new TabControl();
			tabControl.SetBounds(8, 8, 344, 244);
			tabSolid = new TabPage("Einfarbig");
			tabHatch = new TabPage("Muster");
			tabGradient = new TabPage("Farbverlauf");

			solidColorPickerComboSolid = new SolidColorPickerCombo();
			solidColorPickerComboSolid.SetBounds(100, 16, 200, 21);
			trackBarAlpha = new TrackBar();
			trackBarAlpha.Minimum = 0;
			trackBarAlpha.Maximum = 255;
			trackBarAlpha.TickFrequency = 32;
			// Starts fully opaque, so a new solid brush with no loaded colour is not transparent.
			trackBarAlpha.Value = 255;
			trackBarAlpha.SetBounds(100, 52, 200, 45);
			tabSolid.Controls.Add(NewLabel("Farbe:", 12, 19));
			tabSolid.Controls.Add(solidColorPickerComboSolid);
			tabSolid.Controls.Add(NewLabel("Deckkraft:", 12, 55));
			tabSolid.Controls.Add(trackBarAlpha);

			listHatchStyles = new ListBox();
			listHatchStyles.SetBounds(12, 12, 150, 190);
			// Distinct drops enum members that share a value, so each style appears once in the
			// list.
			foreach (HatchStyle style in Enum.GetValues(typeof(HatchStyle)).Cast<HatchStyle>().Distinct())
				listHatchStyles.Items.Add(style);
			solidColorPickerComboHatchFore = new SolidColorPickerCombo();
			solidColorPickerComboHatchFore.SetBounds(172, 32, 150, 21);
			solidColorPickerComboHatchBack = new SolidColorPickerCombo();
			solidColorPickerComboHatchBack.Color = Color.White;
			solidColorPickerComboHatchBack.SetBounds(172, 84, 150, 21);
			tabHatch.Controls.Add(listHatchStyles);
			tabHatch.Controls.Add(NewLabel("Vordergrund:", 172, 12));
			tabHatch.Controls.Add(solidColorPickerComboHatchFore);
			tabHatch.Controls.Add(NewLabel("Hintergrund:", 172, 64));
			tabHatch.Controls.Add(solidColorPickerComboHatchBack);

			solidColorPickerComboGradient1 = new SolidColorPickerCombo();
			solidColorPickerComboGradient1.SetBounds(100, 16, 200, 21);
			solidColorPickerComboGradient2 = new SolidColorPickerCombo();
			solidColorPickerComboGradient2.Color = Color.White;
			solidColorPickerComboGradient2.SetBounds(100, 52, 200, 21);
			numericAngle = new NumericUpDown();
			numericAngle.Minimum = 0;
			numericAngle.Maximum = 359;
			numericAngle.SetBounds(100, 88, 80, 21);
			tabGradient.Controls.Add(NewLabel("Farbe 1:", 12, 19));
			tabGradient.Controls.Add(solidColorPickerComboGradient1);
			tabGradient.Controls.Add(NewLabel("Farbe 2:", 12, 55));
			tabGradient.Controls.Add(solidColorPickerComboGradient2);
			tabGradient.Controls.Add(NewLabel("Winkel:", 12, 91));
			tabGradient.Controls.Add(numericAngle);

			btnOK = new Button();
			btnOK.Text = "OK";
			btnOK.DialogResult = DialogResult.OK;
			btnOK.SetBounds(196, 264, 75, 25);
			// The button builds the brush here, and its DialogResult closes the dialog when it is
			// shown modally.
			btnOK.Click += BtnOK_Click;
			btnCancel = new Button();
			btnCancel.Text = "Abbrechen";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.SetBounds(277, 264, 75, 25);

			Controls.Add(tabControl);
			Controls.Add(btnOK);
			Controls.Add(btnCancel);
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			// Builds the pages for the default kinds; with no brush set yet, ShowBrush leaves the
			// controls at their defaults.
			UpdatePages();
		}

		private static Label NewLabel(string text, int x, int y)
		{
			Label label = new Label();
			label.Text = text;
			label.AutoSize = true;
			label.Location = new System.Drawing.Point(x, y);
			return label;
		}

		/// <summary>The kinds of fill the dialog offers.</summary>
		public BrushTypes AllowedTypes
		{
			get { return m_allowedTypes; }
			set
			{
				m_allowedTypes = value;
				UpdatePages();
			}
		}

		/// <summary>The fill edited; null when none is set.</summary>
		public Brush Pinsel
		{
			get { return m_pinsel; }
			set
			{
				m_pinsel = value;
				ShowBrush();
			}
		}

		/// <summary>Keeps the first colour (the solid colour, hatch fore colour, first gradient colour) fixed.</summary>
		public void DisableEditColor1()
		{
			// The pickers are only disabled; their colours are still read when OK builds the
			// brush.
			solidColorPickerComboSolid.Enabled = false;
			solidColorPickerComboHatchFore.Enabled = false;
			solidColorPickerComboGradient1.Enabled = false;
		}

		private bool Allows(BrushTypes types)
		{
			// True when any of the given flags is set, so a combined flag such as AllSolidBrushes
			// matches if just one of its bits is allowed.
			return (m_allowedTypes & types) != 0;
		}

		private void UpdatePages()
		{
			// Pages are removed and re-added in a fixed order (solid, hatch, gradient), so their
			// order does not depend on the order of the flags.
			tabControl.TabPages.Clear();
			// With no allowed kinds at all, the solid page is still shown so the dialog is not
			// empty.
			if (Allows(BrushTypes.AllSolidBrushes) || m_allowedTypes == 0)
				tabControl.TabPages.Add(tabSolid);
			if (Allows(BrushTypes.HatchBrush))
				tabControl.TabPages.Add(tabHatch);
			if (Allows(BrushTypes.GradientBrush))
				tabControl.TabPages.Add(tabGradient);
			// Without the transparent-solid flag the opacity slider is disabled, and OK then uses
			// full opacity.
			trackBarAlpha.Enabled = Allows(BrushTypes.SolidTransparentBrush);
			// Runs again so the current brush's page is selected after the page list has been
			// rebuilt.
			ShowBrush();
		}

		private void ShowBrush()
		{
			// A null or unrecognised brush matches no branch and leaves every control and the
			// selected page unchanged.
			SolidBrush solid = m_pinsel as SolidBrush;
			HatchBrush hatch = m_pinsel as HatchBrush;
			LinearGradientBrush gradient = m_pinsel as LinearGradientBrush;
			if (solid != null)
			{
				// The combo gets the colour with alpha forced to 255, and the alpha goes to the
				// slider; an ARGB of (128, 255, 0, 0) shows opaque red and a slider at 128.
				solidColorPickerComboSolid.Color = Color.FromArgb(255, solid.Color);
				trackBarAlpha.Value = solid.Color.A;
				SelectPage(tabSolid);
			}
			else if (hatch != null)
			{
				listHatchStyles.SelectedItem = hatch.HatchStyle;
				solidColorPickerComboHatchFore.Color = hatch.ForegroundColor;
				solidColorPickerComboHatchBack.Color = hatch.BackgroundColor;
				SelectPage(tabHatch);
			}
			else if (gradient != null && gradient.LinearColors != null && gradient.LinearColors.Length >= 2)
			{
				// Only the first two linear colours are loaded; a gradient with fewer than two is
				// skipped entirely.
				solidColorPickerComboGradient1.Color = gradient.LinearColors[0];
				solidColorPickerComboGradient2.Color = gradient.LinearColors[1];
				// The angle is rounded and wrapped into 0–359 to fit numericAngle; -45 gives (-45
				// % 360 + 360) % 360 = 315, and 370 gives 10.
				numericAngle.Value = (decimal)(((int)Math.Round(gradient.Angle) % 360 + 360) % 360);
				SelectPage(tabGradient);
			}
		}

		private void SelectPage(TabPage page)
		{
			// A brush whose kind is not allowed has no page here, so its values are loaded but the
			// selected tab stays where it was.
			if (tabControl.TabPages.Contains(page))
				tabControl.SelectedTab = page;
		}

		private void BtnOK_Click(object sender, EventArgs e)
		{
			TabPage page = tabControl.SelectedTab;
			if (page == tabHatch)
			{
				// With no style selected, the hatch uses default(HatchStyle), the enum's zero
				// value.
				HatchStyle style = listHatchStyles.SelectedItem is HatchStyle ? (HatchStyle)listHatchStyles.SelectedItem : default(HatchStyle);
				m_pinsel = new HatchBrush(style, solidColorPickerComboHatchFore.Color, solidColorPickerComboHatchBack.Color);
			}
			else if (page == tabGradient)
			{
				// A 1×1 rectangle at the origin serves as the gradient's bounds; only the colours
				// and the angle come from the controls.
				m_pinsel = new LinearGradientBrush(new RectangleF(0, 0, 1, 1), solidColorPickerComboGradient1.Color,
					solidColorPickerComboGradient2.Color, (float)numericAngle.Value);
			}
			else if (page == tabSolid)
			{
				// A disabled slider means transparency is not allowed, so its value is ignored and
				// the colour becomes fully opaque.
				int alpha = trackBarAlpha.Enabled ? trackBarAlpha.Value : 255;
				m_pinsel = new SolidBrush(Color.FromArgb(alpha, solidColorPickerComboSolid.Color));
			}
		}
	}
}
