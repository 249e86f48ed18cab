/*
 * A wizard page that edits a DefinePatternArgs object in place. Setting PatternDefinition loads
 * the background and the first filled cell's brush, size and image into the controls. Clicking the
 * preview toggles a cell between empty and a new symbol built from the current control values.
 * Every change redraws the preview and calls FireChanged. Changing the symbol colour recolours all
 * existing symbols, while the size and image apply only to symbols created later.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using D = System.Drawing;

namespace BriveVik.Common.Controls.Dialogs.DefinePattern
{
	/// <summary>
	/// Edits a <see cref="DefinePatternArgs"/> in place: background, the symbol used for new cells,
	/// and a click on a cell of the preview sets or clears its symbol.
	/// </summary>
	public class PageDefinePattern : WizardPage
	{
		/// <summary>
		/// Read only while the page is built: 32 times PreviewScale 6 gives a 192-pixel square
		/// preview.
		/// </summary>
		public static int DefaultPatternSize = 32;

		private const int PreviewScale = 6;

		private DefinePatternArgs m_definition;
		private TransparentImage m_symbolImage;

		private PictureBox pictureBoxVorschau;
		private Label labelHintergrund;
		private BrushPickerCombo comboHintergrund;
		private Label labelSymbolfarbe;
		private BrushPickerCombo comboSymbolfarbe;
		private Label labelSymbolgroesse;
		private NumericUpDown numericSymbolgroesse;
		private Button buttonSymbol;
		private Label labelHinweis;

		public PageDefinePattern()
		{
			InitializeComponent();
			Caption = "Muster definieren";
			Description = "Klicken Sie auf ein Feld der Vorschau, um dort ein Symbol zu setzen oder zu entfernen.";
		}

		private void InitializeComponent()
		{
			pictureBoxVorschau = new PictureBox();
			labelHintergrund = new Label();
			comboHintergrund = new BrushPickerCombo();
			labelSymbolfarbe = new Label();
			comboSymbolfarbe = new BrushPickerCombo();
			labelSymbolgroesse = new Label();
			numericSymbolgroesse = new NumericUpDown();
			buttonSymbol = new Button();
			labelHinweis = new Label();
			((System.ComponentModel.ISupportInitialize)numericSymbolgroesse).BeginInit();
			((System.ComponentModel.ISupportInitialize)pictureBoxVorschau).BeginInit();
			SuspendLayout();

			pictureBoxVorschau.Location = new D.Point(8, 8);
			pictureBoxVorschau.Size = new D.Size(DefaultPatternSize * PreviewScale, DefaultPatternSize * PreviewScale);
			pictureBoxVorschau.BorderStyle = BorderStyle.FixedSingle;
			pictureBoxVorschau.SizeMode = PictureBoxSizeMode.StretchImage;
			pictureBoxVorschau.MouseClick += pictureBoxVorschau_MouseClick;

			int left = pictureBoxVorschau.Right + 12;
			labelHintergrund.Text = "Hintergrund:";
			labelHintergrund.AutoSize = true;
			labelHintergrund.Location = new D.Point(left, 8);
			comboHintergrund.Location = new D.Point(left, 26);
			comboHintergrund.Width = 160;
			comboHintergrund.BrushChanged += comboHintergrund_BrushChanged;

			labelSymbolfarbe.Text = "Symbolfarbe:";
			labelSymbolfarbe.AutoSize = true;
			labelSymbolfarbe.Location = new D.Point(left, 58);
			comboSymbolfarbe.Location = new D.Point(left, 76);
			comboSymbolfarbe.Width = 160;
			comboSymbolfarbe.BrushChanged += comboSymbolfarbe_BrushChanged;

			labelSymbolgroesse.Text = "Symbolgröße (Pixel):";
			labelSymbolgroesse.AutoSize = true;
			labelSymbolgroesse.Location = new D.Point(left, 108);
			numericSymbolgroesse.Location = new D.Point(left, 126);
			numericSymbolgroesse.Width = 80;
			numericSymbolgroesse.Minimum = 1;
			numericSymbolgroesse.Maximum = 256;
			numericSymbolgroesse.Value = 8;

			buttonSymbol.Text = "Symbol...";
			buttonSymbol.Location = new D.Point(left, 158);
			buttonSymbol.Width = 100;
			buttonSymbol.Click += buttonSymbol_Click;

			labelHinweis.Text = "Klick auf ein Feld: Symbol setzen/entfernen";
			labelHinweis.AutoSize = true;
			labelHinweis.Location = new D.Point(8, pictureBoxVorschau.Bottom + 8);

			Controls.Add(pictureBoxVorschau);
			Controls.Add(labelHintergrund);
			Controls.Add(comboHintergrund);
			Controls.Add(labelSymbolfarbe);
			Controls.Add(comboSymbolfarbe);
			Controls.Add(labelSymbolgroesse);
			Controls.Add(numericSymbolgroesse);
			Controls.Add(buttonSymbol);
			Controls.Add(labelHinweis);
			Name = "PageDefinePattern";
			Size = new D.Size(left + 180, pictureBoxVorschau.Bottom + 32);
			((System.ComponentModel.ISupportInitialize)numericSymbolgroesse).EndInit();
			((System.ComponentModel.ISupportInitialize)pictureBoxVorschau).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// The definition edited by this page; changes are written into this object directly.
		/// </summary>
		public DefinePatternArgs PatternDefinition
		{
			get { return m_definition; }
			set
			{
				m_definition = value;
				if (m_definition != null)
				{
					comboHintergrund.Brush = m_definition.Background;
					foreach (var symbol in m_definition.SymbolArgs)
					{
						if (symbol == null)
							continue;
						comboSymbolfarbe.Brush = symbol.Brush;
						// NumericUpDown throws when Value is outside its range, so the stored size
						// is clamped to 1 to 256 first.
						numericSymbolgroesse.Value = Math.Max(numericSymbolgroesse.Minimum, Math.Min(numericSymbolgroesse.Maximum, symbol.Size));
						// When no cell holds a symbol, the controls and the chosen image keep
						// their previous values.
						m_symbolImage = symbol.Image;
						break;
					}
				}
				UpdatePreview();
			}
		}

		private DefineSymbolArgs CreateSymbolArgs()
		{
			var result = new DefineSymbolArgs();
			if (comboSymbolfarbe.Brush != null)
				result.Brush = comboSymbolfarbe.Brush;
			result.Size = (int)numericSymbolgroesse.Value;
			// Falls back to DefaultTransparentImage.Instance. The image is cloned, so each new
			// cell gets its own image object.
			TransparentImage image = m_symbolImage ?? DefaultTransparentImage.Instance;
			if (image != null)
			{
				image = (TransparentImage)image.Clone();
				image.EmbedPicture = true;
			}
			result.Image = image;
			return result;
		}

		private void UpdatePreview()
		{
			var old = pictureBoxVorschau.Image;
			// The old bitmap is disposed only after the PictureBox holds the new one, so the
			// control never shows a disposed image.
			pictureBoxVorschau.Image = m_definition != null ? m_definition.GetImage().ToGDI() : null;
			if (old != null)
				old.Dispose();
			FireChanged();
		}

		private void pictureBoxVorschau_MouseClick(object sender, MouseEventArgs e)
		{
			if (m_definition == null || pictureBoxVorschau.ClientSize.Width <= 0 || pictureBoxVorschau.ClientSize.Height <= 0)
				return;
			// The click is mapped to a cell by proportion. In a 192-pixel preview with 4 columns,
			// x = 100 gives 100 * 4 / 192 = 2. The range check below drops clicks that land on or
			// beyond the edge.
			int col = e.X * m_definition.ColumnCount / pictureBoxVorschau.ClientSize.Width;
			int row = e.Y * m_definition.RowCount / pictureBoxVorschau.ClientSize.Height;
			if (col < 0 || row < 0 || col >= m_definition.ColumnCount || row >= m_definition.RowCount)
				return;
			int index = row * m_definition.ColumnCount + col;
			// An empty cell gets a new symbol, and a filled cell is cleared.
			m_definition.SymbolArgs[index] = m_definition.SymbolArgs[index] == null ? CreateSymbolArgs() : null;
			UpdatePreview();
		}

		private void comboHintergrund_BrushChanged(object sender, EventArgs e)
		{
			if (m_definition == null)
				return;
			m_definition.Background = comboHintergrund.Brush;
			UpdatePreview();
		}

		private void comboSymbolfarbe_BrushChanged(object sender, EventArgs e)
		{
			// A null brush is ignored, so existing symbols keep their brushes.
			if (m_definition == null || comboSymbolfarbe.Brush == null)
				return;
			foreach (var symbol in m_definition.SymbolArgs)
			{
				if (symbol != null)
					symbol.Brush = comboSymbolfarbe.Brush;
			}
			UpdatePreview();
		}

		private void buttonSymbol_Click(object sender, EventArgs e)
		{
			using (var dlg = new OpenFileDialog())
			{
				dlg.Title = "Symbol wählen";
				dlg.Filter = DefinePattern_Resources.FilterGrafikdateien;
				if (dlg.ShowDialog(this) != DialogResult.OK)
					return;
				var image = new TransparentImage();
				image.FileName = dlg.FileName;
				image.EmbedPicture = true;
				// Affects only symbols created afterwards, and the preview is not redrawn.
				m_symbolImage = image;
			}
		}
	}
}
