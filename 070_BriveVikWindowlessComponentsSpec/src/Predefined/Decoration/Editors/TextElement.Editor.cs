/*
 * An in-place editor that lays a borderless text box and a formatting toolbar over the host
 * control of a TextElement. InitializeEditingControl copies the element's text, colours, alignment
 * and font into textBox1. It scales the font size by the composite transform and uses it in
 * pixels. Every edit sets m_EditingControlValueChanged and calls UpdateControlPosition, which
 * resizes the editor to the measured text and raises EditingControlRectangleChanged.
 * ApplyEditingControlValue writes text, alignment and font back inside one host component action.
 * DetachEditingControl removes the editor from the host. Initialize must come first, because the
 * other members dereference m_Wc.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Controls.TypeEditors.Forms;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Drawing.Winforms;
using BriveVik.Services;
using BriveVik.WindowlessComponents.Editor;
using System.Drawing.Drawing2D;
using Color = BriveVik.Drawing.Color;
using Font = BriveVik.Drawing.Font;
using FontStyle = System.Drawing.FontStyle;
using GraphicsUnit = System.Drawing.GraphicsUnit;
using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;
using Point = BriveVik.Drawing.Point;
using Rectangle = BriveVik.Drawing.Rectangle;
using SizeF = System.Drawing.SizeF;
using SolidBrush = BriveVik.Drawing.SolidBrush;
using StringAlignment = BriveVik.Drawing.StringAlignment;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration.Editors
{
	/// <summary> 
	/// Editor für ein einfaches Text-Element.   
	/// </summary>
	[ToolboxItem(false)]
	public class TextElementEditor : BaseWindowlessComponentEditorControl, IWindowlessComponentEditingControl
	{
		/// <summary>
		/// Set by InitializeEditingControl and cleared by DetachEditingControl; most members assume
		/// it is non-null.
		/// </summary>
		private TextElement m_Wc;
		private Rectangle m_EditingControlRectangle;
		/// <summary>
		/// Set by typing, font, style and alignment changes; reset at the end of initialization.
		/// </summary>
		private bool m_EditingControlValueChanged = false;
		/// <summary>
		/// True only after the font dialog changed the size; it selects which branch
		/// ApplyEditingControlValue takes.
		/// </summary>
		private bool m_FontSizeChanged = false;

		public TextElementEditor()
		{
			InitializeComponent();
			// Wrapping is off so that lines grow the editor instead of breaking at its current
			// width.
			textBox1.WordWrap = false;
		}

		#region IEMEditingElement Members

		public bool InitializeEditingControl(WindowlessComponent wc, Point activationPoint)
		{
			if (!(wc is TextElement))
				throw new InvalidOperationException("Element ist kein EMTextElement");
			// The host must be a WinForms Control because the editor and its toolbar are added to
			// its Controls.
			if (wc.Control is Control == false)
				throw new InvalidOperationException("Host ist kein Control");
			Telemetry.LogAction(nameof(InitializeEditingControl),
			                    new Dictionary<string, string> { { "Type", GetType().FullName } });
			m_Wc = (TextElement)wc;

			// The size is transformed to screen scale and the font is built in pixels, so the box
			// shows text at the size drawn on screen.
			float fontSize = m_Wc.CompositeTransform.TransformSize(m_Wc.Font.Size);
			var gdiFont = new System.Drawing.Font(m_Wc.Font.FontFamily.Name,
			                                      fontSize,
			                                      (FontStyle)m_Wc.Font.Style,
			                                      GraphicsUnit.Pixel);
			textBox1.Font = gdiFont;

			// Only solid brushes are copied; alpha is forced to 255 so the box stays opaque.
			if (m_Wc.Fill is SolidBrush)
				textBox1.BackColor = System.Drawing.Color.FromArgb(255,
				                                                   ((SolidBrush)m_Wc.Fill).Color
				                                                  .ToGDI());
			if (m_Wc.TextBrush is SolidBrush)
				textBox1.ForeColor = System.Drawing.Color.FromArgb(255,
				                                                   ((SolidBrush)m_Wc.TextBrush)
				                                                  .Color.ToGDI());

			// Line breaks become CRLF for the multi-line box; ConvertToComponentText turns them
			// back to LF on apply.
			textBox1.Text = ConvertToTextboxText(m_Wc.Text);
			// Near alignment keeps the TextAlign set by the designer resources.
			if (m_Wc.HorizontalAlignment == StringAlignment.Center)
				textBox1.TextAlign = HorizontalAlignment.Center;
			if (m_Wc.HorizontalAlignment == StringAlignment.Far)
				textBox1.TextAlign = HorizontalAlignment.Right;

			Control control = (Control)m_Wc.Control;
			control.Controls.Add(this);

			Cursor = EditingControlCursor;
			// The toolbar moves from the editor into the host, so it can sit above the editor
			// outside the editor's own bounds.
			Controls.Remove(toolStrip1);
			control.Controls.Add(toolStrip1);
			toolStrip1.Cursor = EditingControlCursor;

			// Placement runs after font, text and alignment are set, because the size is measured
			// from them.
			UpdateControlPosition();
			UpdateToolbar();

			Focus();
			textBox1.Focus();

			// Setting textBox1.Text fired TextChanged and set the flag, so it is cleared here to
			// start unchanged.
			m_EditingControlValueChanged = false;
			return true;
		}

		/// <summary>
		/// The toolbar goes back into the editor so a later initialization can move it again; a
		/// second call does nothing to the host.
		/// </summary>
		public void DetachEditingControl()
		{
			if (m_Wc != null)
			{
				var host = (Control)m_Wc.Control;
				host.Controls.Remove(this);
				host.Controls.Remove(toolStrip1);
				Controls.Add(toolStrip1);
			}

			m_Wc = null;
		}

		private string ConvertToTextboxText(string s)
		{
			if (string.IsNullOrEmpty(s)) return s;
			return s.Replace("\n", "\r\n");
		}

		private string ConvertToComponentText(string s)
		{
			if (string.IsNullOrEmpty(s)) return s;
			return s.Replace("\r\n", "\n");
		}

		/// <summary>
		/// Always claims the key, so Enter, Tab and arrows reach the text box rather than the host.
		/// </summary>
		public bool EditingControlWantsInputKey(Keys keyData, bool hostWantsInputKey)
		{
			// EMTextElement will die KeyDown-Events selbst behandeln
			return true;
		}

		private void UpdateControlPosition()
		{
			string txt = textBox1.Text;
			// The dot is only for measuring. A trailing line break or space would otherwise add no
			// size, so "ab\r\n" is measured as "ab\r\n.", giving two lines.
			if (txt.EndsWith("\r\n") || txt.EndsWith(" "))
				txt += ".";
			// Spaces before an inner line break are measured the same way.
			if (txt.Contains(" \r\n"))
				txt = txt.Replace(" \r\n", " .\r\n");
			var size = m_Wc.CalcWidth(textBox1.Font.FromGDI(), txt);
			var sym = SizeF.Empty;
			using (var g = CreateGraphics())
			{
				// The width of "s" is a margin unit. For a width of 9, Left gives Left -4 and
				// Width +10, Center gives Left -5 and Width +9, and Right gives Left -7 and Width
				// +10, so the caret fits at the edges.
				sym = g.MeasureString("s", textBox1.Font);
			}

			if (textBox1.TextAlign == HorizontalAlignment.Left)
			{
				textBox1.Left = -((int)(sym.Width / 3) + 1);
				textBox1.Width = panel1.Width + ((int)(sym.Width / 3) * 3) + 1;
			}

			if (textBox1.TextAlign == HorizontalAlignment.Center)
			{
				textBox1.Left = -((int)(sym.Width / 2) + 1);
				textBox1.Width = panel1.Width + ((int)(sym.Width / 2) * 2) + 1;
			}

			if (textBox1.TextAlign == HorizontalAlignment.Right)
			{
				textBox1.Left = -(((int)(sym.Width / 3) * 2) + 1);
				textBox1.Width = panel1.Width + ((int)(sym.Width / 3) * 3) + 1;
			}

			textBox1.Top = -1;

			// r1 is the element's rounded-up bounds, widened by 2. r2 keeps r1's origin but grows
			// to the measured text, and never shrinks below r1.
			Rectangle r1 = m_Wc.RootLocation.Bounds.Ceiling();
			Rectangle r2 = r1;
			r1.Width += 2;
			r2.Width = Math.Max((int)size.Width, r1.Width);
			r2.Height = Math.Max((int)size.Height, r1.Height);
			r2 = PreserveAnchor(r1, r2, m_Wc?.Anchor ?? WindowlessComponents.Anchor.Center);
			// For Right alignment the right edge stays fixed, so r1 width 100 and r2 width 140
			// move X by -40; Center moves it by -20.
			if (textBox1.TextAlign == HorizontalAlignment.Right)
				r2.X += r1.Width - r2.Width;
			if (textBox1.TextAlign == HorizontalAlignment.Center)
				r2.X += (r1.Width - r2.Width) / 2;

			// The toolbar starts at the editor's left edge, clamped to 0, and sits 5 pixels above
			// it.
			toolStrip1.Left = Math.Max(r2.X, 0);
			toolStrip1.Top = r2.Top - toolStrip1.Height - 5;
			Location = r2.Location.ToGDI();
			Size = r2.Size.ToGDI();
			textBox1.WordWrap = false;

			// The reported rectangle reaches 3 pixels left of and above the editor and 1 pixel
			// past its right and bottom edges: Inflate(2,2) then Offset(-1,-1).
			Rectangle cr = r2;
			cr.Inflate(2, 2);
			cr.Offset(-1, -1);
			m_EditingControlRectangle = cr;
			EditingControlRectangleChanged?.Invoke(this, EventArgs.Empty);
		}

		public Rectangle EditingControlRectangle => m_EditingControlRectangle;

		public bool EditingControlValueChanged
		{
			get => m_EditingControlValueChanged;
			// Setting it to false also drops a pending font-size change, so the next apply keeps
			// the element's size.
			set
			{
				m_EditingControlValueChanged = value;
				if (!value)
				{
					m_FontSizeChanged = false;
				}
			}
		}

		public void ApplyEditingControlValue()
		{
			// Without an interactive host nothing is written.
			var host = m_Wc.Control as IInteractiveWindowlessHost;
			if (host == null)
				return;
			// Every change is grouped in one component action, and the finally closes it even on
			// an exception or the early return below.
			host.BeginComponentAction(string.Format(WindowlessComponents.Special.Properties.Resources.AenderungAn0, m_Wc.Caption));
			try
			{
				m_Wc.Text = ConvertToComponentText(textBox1.Text);
				if (textBox1.TextAlign == HorizontalAlignment.Left)
					m_Wc.HorizontalAlignment = StringAlignment.Near;
				else if (textBox1.TextAlign == HorizontalAlignment.Center)
					m_Wc.HorizontalAlignment = StringAlignment.Center;
				else if (textBox1.TextAlign == HorizontalAlignment.Right)
					m_Wc.HorizontalAlignment = StringAlignment.Far;

				// Reverses the btnFont_Click conversion: pixels through the inverse transform,
				// then the unit change in the opposite direction, then back into element
				// coordinates.
				if (m_FontSizeChanged)
				{
					float newSizeGDI = ((WindowlessComponent)m_Wc.Control.MeasurementTarget).InverseCompositeTransform
					                                     .TransformSize(textBox1.Font.Size);
					newSizeGDI = newSizeGDI.ChangeUnit(MetricUnit.TransportInch4583cm,
					                                   MetricUnit.TypographicPoint1cm3528);
					var newFont = new Font(textBox1.Font.FontFamily.Name,
					                       newSizeGDI,
					                       (BriveVik.Drawing.FontStyle)textBox1.Font.Style);
					m_Wc.Font = LayoutMetricHelper.GetPointFontInCoords(newFont, m_Wc);
					return;
				}

				// Without a size change, only family and style come from the box and the size
				// comes from the element's current font in points. This avoids round-tripping it
				// through the box's pixel size.
				var fontInPoints = LayoutMetricHelper.GetCoordsFontInPoints(m_Wc.Font, m_Wc);
				var editedFontInPoints = new Font(textBox1.Font.FontFamily.Name,
				                                  fontInPoints.Size,
				                                  (BriveVik.Drawing.FontStyle)textBox1.Font.Style);
				m_Wc.Font = LayoutMetricHelper.GetPointFontInCoords(editedFontInPoints, m_Wc);
			}
			finally
			{
				host.EndComponentAction();
			}
		}

		public Cursor EditingControlCursor => Cursors.Default;

		public event EventHandler EditingControlRectangleChanged;

		public event EventHandler EditingCanceled;

		public WindowlessComponent WindowlessComponent => m_Wc;

		#endregion

		/// <summary>
		/// The editor is re-laid out on every keystroke, so it grows as the user types.
		/// </summary>
		private void textBox1_TextChanged(object sender, EventArgs e)
		{
			m_EditingControlValueChanged = true;
			UpdateControlPosition();
		}

		/// <summary>
		/// Escape without modifiers cancels; this handler is attached to both the text box and the
		/// editor.
		/// </summary>
		private void EMTextElementEditor_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape && e.Modifiers == Keys.None)
			{
				EditingCanceled?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The buttons use CheckOnClick, so their checked state is reset here from the actual font
		/// and alignment.
		/// </summary>
		private void UpdateToolbar()
		{
			btnFett.Checked = textBox1.Font.Bold;
			btnKursiv.Checked = textBox1.Font.Italic;
			btnUnterstrichen.Checked = textBox1.Font.Underline;

			btnLinks.Checked = textBox1.TextAlign == HorizontalAlignment.Left;
			btnZentriert.Checked = textBox1.TextAlign == HorizontalAlignment.Center;
			btnRechts.Checked = textBox1.TextAlign == HorizontalAlignment.Right;
		}

		/// <summary>
		/// The dialog shows the box's pixel size converted to points via the inverse transform.
		/// </summary>
		private void btnFont_Click(object sender, EventArgs e)
		{
			FontEditForm fd = new FontEditForm();
			fd.AllowScriptChange = true;
			fd.Font = textBox1.Font;
			fd.EnableFontSize = true;
			var editFontSizeInPoints = ((WindowlessComponent)m_Wc.Control.MeasurementTarget).InverseCompositeTransform
			                                               .TransformSize(textBox1.Font.Size);
			editFontSizeInPoints = editFontSizeInPoints.ChangeUnit(
				MetricUnit.TransportInch4583cm, MetricUnit.TypographicPoint1cm3528);
			fd.FontSize = editFontSizeInPoints;

			float oldFontSize = fd.FontSize;
			if (fd.ShowDialog(this) != DialogResult.OK)
				return;

			float fontSizeGdi;
			// Exact comparison with the value the dialog was given; if it is unchanged, the box's
			// pixel size is kept as is and only family and style change.
			if (oldFontSize != fd.FontSize)
			{
				fontSizeGdi = fd.FontSize;
				fontSizeGdi = fontSizeGdi.ChangeUnit(MetricUnit.TypographicPoint1cm3528, MetricUnit.TransportInch4583cm);
				fontSizeGdi = ((WindowlessComponent)m_Wc.Control.MeasurementTarget).CompositeTransform.TransformSize(fontSizeGdi);
				m_FontSizeChanged = true;
			}
			else
			{
				fontSizeGdi = textBox1.Font.Size;
			}

			var d = fd.Font;
			textBox1.Font = new System.Drawing.Font(d.FontFamily, fontSizeGdi, d.Style,
			                                        GraphicsUnit.Pixel);
			m_EditingControlValueChanged = true;
			UpdateToolbar();
			UpdateControlPosition();
		}

		private void btnFett_Click(object sender, EventArgs e)
		{
			FontStyle fs = textBox1.Font.Style;
			// XOR toggles only the bold bit, so Bold|Italic becomes Italic.
			fs ^= FontStyle.Bold;
			var f = new System.Drawing.Font(textBox1.Font, fs);
			textBox1.Font = f;
			m_EditingControlValueChanged = true;
			UpdateToolbar();
			UpdateControlPosition();
		}

		private void btnKursiv_Click(object sender, EventArgs e)
		{
			FontStyle fs = textBox1.Font.Style;
			fs ^= FontStyle.Italic;
			var f = new System.Drawing.Font(textBox1.Font, fs);
			textBox1.Font = f;
			m_EditingControlValueChanged = true;
			UpdateToolbar();
			UpdateControlPosition();
		}

		private void btnUnterstrichen_Click(object sender, EventArgs e)
		{
			FontStyle fs = textBox1.Font.Style;
			fs ^= FontStyle.Underline;
			var f = new System.Drawing.Font(textBox1.Font, fs);
			textBox1.Font = f;
			m_EditingControlValueChanged = true;
			UpdateToolbar();
			UpdateControlPosition();
		}

		private void btnLinks_Click(object sender, EventArgs e)
		{
			textBox1.TextAlign = HorizontalAlignment.Left;
			m_EditingControlValueChanged = true;
			UpdateToolbar();
			UpdateControlPosition();
		}

		private void btnZentriert_Click(object sender, EventArgs e)
		{
			textBox1.TextAlign = HorizontalAlignment.Center;
			m_EditingControlValueChanged = true;
			UpdateToolbar();
			UpdateControlPosition();
		}

		private void btnRechts_Click(object sender, EventArgs e)
		{
			textBox1.TextAlign = HorizontalAlignment.Right;
			m_EditingControlValueChanged = true;
			UpdateToolbar();
			UpdateControlPosition();
		}

		protected override void Dispose(bool disposing)
		{
			// The events are cleared only on explicit disposal when the designer container exists.
			if (disposing && components != null)
			{
				components.Dispose();
				EditingCanceled = null;
				EditingControlRectangleChanged = null;
			}

			base.Dispose(disposing);
		}

		#region Code from Designer

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources =
				new System.ComponentModel.ComponentResourceManager(
					typeof(TextElementEditor));
			this.components = new System.ComponentModel.Container();
			this.textBox1 = new BriveVik.Common.Controls.Textfields.TextboxWithShortcuts();
			this.textBoxBausteinContextMenu1 = new BriveVik.Common.Controls.Textfields.TextBoxBausteinContextMenu(this.components);
			this.toolStrip1 = new BriveVik.Common.Controls.Toolstrips.DefaultSizeToolStrip();
			this.btnFont = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.btnFett = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.btnKursiv = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.btnUnterstrichen = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.btnLinks = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.btnZentriert = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.btnRechts = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.toolStrip1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// textBox1
			// 
			this.textBox1.AcceptsReturn = true;
			this.textBox1.AcceptsTab = true;
			resources.ApplyResources(this.textBox1, "textBox1");
			this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox1.ContextMenuStrip = this.textBoxBausteinContextMenu1;
			this.textBox1.Name = "textBox1";
			this.textBox1.MaxLength = 0;
			this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
			this.textBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.EMTextElementEditor_KeyDown);
			// 
			// textBoxBausteinContextMenu1
			// 
			this.textBoxBausteinContextMenu1.Name = "textBoxBausteinContextMenu1";
			this.textBoxBausteinContextMenu1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			resources.ApplyResources(this.textBoxBausteinContextMenu1, "textBoxBausteinContextMenu1");
			this.textBoxBausteinContextMenu1.Textbox = this.textBox1;
			// 
			// toolStrip1
			// 
			this.toolStrip1.CanOverflow = false;
			resources.ApplyResources(this.toolStrip1, "toolStrip1");
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.btnFont,
			this.toolStripSeparator1,
			this.btnFett,
			this.btnKursiv,
			this.btnUnterstrichen,
			this.toolStripSeparator2,
			this.btnLinks,
			this.btnZentriert,
			this.btnRechts});
			this.toolStrip1.Name = "toolStrip1";
			// 
			// btnFont
			// 
			this.btnFont.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnFont.XamlImageDefinition = BriveVik.Common.Resources.ChooseFont;
			resources.ApplyResources(this.btnFont, "btnFont");
			this.btnFont.Name = "btnFont";
			this.btnFont.Click += new System.EventHandler(this.btnFont_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// btnFett
			// 
			this.btnFett.CheckOnClick = true;
			this.btnFett.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnFett.XamlImageDefinition = BriveVik.Common.Resources.Fett;
			resources.ApplyResources(this.btnFett, "btnFett");
			this.btnFett.Name = "btnFett";
			this.btnFett.Click += new System.EventHandler(this.btnFett_Click);
			// 
			// btnKursiv
			// 
			this.btnKursiv.CheckOnClick = true;
			this.btnKursiv.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnKursiv.XamlImageDefinition = BriveVik.Common.Resources.Kursiv;
			resources.ApplyResources(this.btnKursiv, "btnKursiv");
			this.btnKursiv.Name = "btnKursiv";
			this.btnKursiv.Click += new System.EventHandler(this.btnKursiv_Click);
			// 
			// btnUnterstrichen
			// 
			this.btnUnterstrichen.CheckOnClick = true;
			this.btnUnterstrichen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnUnterstrichen.XamlImageDefinition = BriveVik.Common.Resources.Unterstrichen;
			resources.ApplyResources(this.btnUnterstrichen, "btnUnterstrichen");
			this.btnUnterstrichen.Name = "btnUnterstrichen";
			this.btnUnterstrichen.Click += new System.EventHandler(this.btnUnterstrichen_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// btnLinks
			// 
			this.btnLinks.CheckOnClick = true;
			this.btnLinks.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnLinks.XamlImageDefinition = BriveVik.Common.Resources.TextLeftJustify;
			resources.ApplyResources(this.btnLinks, "btnLinks");
			this.btnLinks.Name = "btnLinks";
			this.btnLinks.Click += new System.EventHandler(this.btnLinks_Click);
			// 
			// btnZentriert
			// 
			this.btnZentriert.CheckOnClick = true;
			this.btnZentriert.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnZentriert.XamlImageDefinition = BriveVik.Common.Resources.TextCenter;
			resources.ApplyResources(this.btnZentriert, "btnZentriert");
			this.btnZentriert.Name = "btnZentriert";
			this.btnZentriert.Click += new System.EventHandler(this.btnZentriert_Click);
			// 
			// btnRechts
			// 
			this.btnRechts.CheckOnClick = true;
			this.btnRechts.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnRechts.XamlImageDefinition = BriveVik.Common.Resources.TextRightJustify;
			resources.ApplyResources(this.btnRechts, "btnRechts");
			this.btnRechts.Name = "btnRechts";
			this.btnRechts.Click += new System.EventHandler(this.btnRechts_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.textBox1);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// TextElementEditor
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.toolStrip1);
			this.Controls.Add(this.panel1);
			this.Name = "TextElementEditor";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.EMTextElementEditor_KeyDown);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		private System.ComponentModel.IContainer components;
		private BriveVik.Common.Controls.Textfields.TextboxWithShortcuts textBox1;
		private BriveVik.Common.Controls.Toolstrips.DefaultSizeToolStrip toolStrip1;
		private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton btnFont;

		#endregion

		private Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton btnFett;
		private Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton btnKursiv;
		private Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton btnUnterstrichen;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton btnLinks;
		private Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton btnZentriert;
		private Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton btnRechts;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private Panel panel1;
		protected Common.Controls.Textfields.TextBoxBausteinContextMenu textBoxBausteinContextMenu1;
	}
}
