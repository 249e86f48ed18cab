/*
 * Shows a grid of colour swatches, one per item of Daten, each coloured by running the item
 * through a held copy of the classification, plus a settings row for the Restklasse colour and a
 * hint panel. Painting is deferred: the preview panel's Paint handler only restarts a 300 ms
 * timer, and the timer tick renders the visible part of the grid into an off-screen bitmap and
 * draws it onto the panel. The layout math (columns from the control width, FarbfeldHeight, a gap
 * of max(2, FarbfeldHeight / 5)) is repeated in the Daten setter, the tick and the mouse hit test,
 * so those must change together. The context menu exports the item values to the clipboard as a
 * discrete classification.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Classify.WinForms.UI;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Containers;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Classify.WinForms.TabbedEditCtrl
{
	[System.ComponentModel.ToolboxItem(false)]
	public partial class DirectKlassifizierungCtrl : UserControl, IMinimumSizeEx, IEditKlassifizierungPage
	{
		private Klassifizierung m_klassifizierung;
		private EditedFeature m_editedFeature = EditedFeature.Hoehe;
		private System.Collections.IEnumerable m_daten;

		public DirectKlassifizierungCtrl() {
			InitializeComponent();
			toolTip1.SetToolTip(this.panelFarbvorschau, "Hallo");
		}

		public EditedFeature EditedFeature
		{
			get
			{
				return m_editedFeature;
			}
			// Besides storing the value, this shows the Restklasse colour row only for Hoehe and
			// installs a new converter and drop-down editor on that row on every set; for
			// Intensitaet the hint panel gets the localized explanation text.
			set
			{
				m_editedFeature = value;

				settingsGridItemFarbeRestklasse.Visible = m_editedFeature == EditedFeature.Hoehe;
				settingsGridItemFarbeRestklasse.Converter = new BriveVik.Common.TypeConverter.BrushRGBTypeConverter();
				settingsGridItemFarbeRestklasse.Editor = new SpecialBrushDropDownEditor();

				if (m_editedFeature == EditedFeature.Intensitaet) {
					this.panelHinweis.Text = localizedTextErklaerungForm;
				}
			}
		}
		/// <summary>
		/// Always computed from the children; assigned values are discarded.
		/// </summary>
		public override System.Drawing.Size MinimumSize {
			get {
				return PreferredSizeCalculations.CalcMinimumSizeFromChilds(this);
			}
			set {
				// Ignore
			}
		}

		/// <summary>
		/// Without AutoSize the size comes from the fixed base of 200 by 217, the same numbers
		/// GetScrollFreeMinimumSize uses.
		/// </summary>
		public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize) {
			if (AutoSize)
				return AutoSizeHelper.GetPreferredAutoSize(this);
			else
				return PreferredSizeCalculations.CalcPreferredSizeFixed(this, 200, 217, proposedSize);
		}
		//Würde den Nutzer bei jedem Aufruf von PerformLayout() überrumpeln. Daher als Explizite Implementierung versteckt.
		System.Drawing.Size IMinimumSizeEx.GetScrollFreeMinimumSize() {
			return PreferredSizeCalculations.CalcMinimumSizeFixed(this, 200, 217);
		}
		protected override void OnFontChanged(System.EventArgs e)
		{
			base.OnFontChanged(e);
			// Hier wegen MonoDevelop
			this.settingsGrid1.Height = PreferredSizeCalculations.CalcPreferredSizeFromChilds(this.settingsGrid1, this.settingsGrid1.Size).Height;
		}

		public Klassifizierung Klassifizierung
		{ //Setzt verlauf vorraus!
			// Every read first calls GenKlassenlos in AsRestklasse mode on the held clone, so each
			// read repeats that work; the timer tick reads it once into a local before its loop.
			get {
				if (m_klassifizierung != null)
					m_klassifizierung.GenKlassenlos(null, null, KlassenlosModes.AsRestklasse);
				return m_klassifizierung;
			}
			set {
				if (value == null)
					throw new ArgumentNullException();
				// The stored object is a clone, but its Restklasse is then taken from value
				// itself, and the editor row is loaded from that Restklasse colour.
				m_klassifizierung = value.CloneTyped();
				m_klassifizierung.Restklasse = value.Restklasse;
				this.settingsGridItemFarbeRestklasse.PropertyValue = m_klassifizierung.Restklasse.farbe;
				this.panelFarbvorschau.Invalidate();
			}
		}

		public System.Collections.IEnumerable Daten
		{
			get { return m_daten; }
			set {
				// Height is rows times (FarbfeldHeight + gap): with FarbfeldHeight 16 the gap is
				// max(2, 3) = 3, at width 200 there are 200 / 32 = 6 columns, and 20 items need
				// ceil(20 / 6) = 4 rows, giving 76 px; an empty or null sequence still reserves
				// one row.
				m_daten = value;
				int abstand = System.Math.Max(2, FarbfeldHeight / 5);
				this.panelFarbvorschau.Height = ((int)Math.Ceiling(Math.Max(1, AnzahlFarbfelder / (float)AnzahlFarbspalten))) * (FarbfeldHeight + abstand);
				this.panelFarbvorschau.Invalidate();
				AutoSizeHelper.NotifyPreferredSizeChanged(this);
			}
		}
		public System.ComponentModel.TypeConverter DatenConverter { get; set; }
		public bool EditFormattedValues { get; set; }
		private int AnzahlFarbfelder {
			get {
				var tmp = m_daten;
				if (tmp == null)
					return 0;
				else
					return tmp.Cast<object>().Count();
			}
		}

		/// <summary>
		/// One column per 2 × FarbfeldHeight pixels of the control width, never fewer than 1, so
		/// the divisions by this value cannot hit zero.
		/// </summary>
		private int AnzahlFarbspalten {
			get {
				return System.Math.Max(1, Width / (FarbfeldHeight * 2));
			}
		}
		int FarbfeldHeight = 16;
		/// <summary>
		/// Draws nothing itself: stopping and restarting the timer collapses a burst of paint
		/// requests into one redraw 300 ms after the last.
		/// </summary>
		private void panelFarbvorschau_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
			if (m_daten == null)
				return;
			if (updateFarbvorschauTimer1.Enabled)
				updateFarbvorschauTimer1.Stop();
			updateFarbvorschauTimer1.Start();
		}

		protected override void OnResize(System.EventArgs e) {
			base.OnResize(e);

			//Damit hat die Auto-Wordwrog-Anzeige immer die richtige Höhe.
			this.panelHinweis.Height = this.panelHinweis.GetPreferredSize(new System.Drawing.Size(panelHinweis.Width, 0)).Height;

			this.panelUnten.AutoSize = false;
			this.panelUnten.Height = panelHinweis.Height;
		}

		protected override void OnLayout(LayoutEventArgs e) {
			base.OnLayout(e);
		}
		private void updateFarbvorschauTimer1_Tick(object sender, System.EventArgs e) {
			updateFarbvorschauTimer1.Stop();
			if (this.panelFarbvorschauScrollFrame.ClientRectangle.Width <= 0 || this.panelFarbvorschauScrollFrame.ClientRectangle.Height <= 0)
				return;

			Klassifizierung klassifizierung = this.Klassifizierung;

			var bmp = WFBitmap.Create8(panelFarbvorschauScrollFrame.ClientRectangle.Width, panelFarbvorschauScrollFrame.ClientRectangle.Height);
			var gF = WFGraphics.FromImage(bmp);
			gF.IntersectClip(new BriveVik.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height));

			gF.Clear(panelFarbvorschau.BackColor.FromGDI());

			// AutoScrollPosition is negative when scrolled: scrolled down 50 px it is (0, -50), so
			// items shift up 50 px into the bitmap, which is then drawn at panel point (0, 50),
			// the top of the visible area.
			var panelPoint = new BriveVik.Drawing.Point(-panelFarbvorschauScrollFrame.AutoScrollPosition.X, -panelFarbvorschauScrollFrame.AutoScrollPosition.Y);

			gF.TranslateTransform(panelFarbvorschauScrollFrame.AutoScrollPosition.X, panelFarbvorschauScrollFrame.AutoScrollPosition.Y,
			BriveVik.Drawing.Drawing2D.MatrixOrder.Append);

			var pen1 = new BriveVik.Drawing.Pen(BriveVik.Drawing.SystemBrushes.ControlDark);
			int i = 0;

			int abstand = System.Math.Max(2, FarbfeldHeight / 5);

			// Each swatch is its cell width minus the gap; GetDatenZuMaus uses the same cell width
			// to map the mouse back to an item.
			var rect = new BriveVik.Drawing.Rectangle(0, 0, panelFarbvorschau.Width / AnzahlFarbspalten - abstand, FarbfeldHeight);
			int tmpFarbfeldHeight = System.Math.Max(FarbfeldHeight - 2, 1);
			var editor = new BriveVik.Common.Controls.TypeEditors.BrushEditorWinforms();
			var framepen = new BriveVik.Drawing.Pen(this.ForeColor.FromGDI());
			int zBesuchteSymbole = 0;
			foreach (var item in m_daten) {
				// Items outside the clip are not painted but still advance the position, keeping
				// the grid aligned with the hit test.
				if (gF.IsVisible(rect)) {
					var farbe = klassifizierung.Analyse(item).farbe;
					editor.PaintValue(farbe, gF, rect);
					gF.DrawRectangle(framepen, rect);
					zBesuchteSymbole++;
				}
				if (++i % AnzahlFarbspalten == 0) {
					rect.X = 0;
					rect.Y += FarbfeldHeight + abstand;
				}
				else {
					rect.X += rect.Width + abstand;
				}
			}

			gF.Dispose(); // Muss ich freigeben, da die nächtsten codezeilen sonst damit nicht einmal auf dem Bildschirm erscheint, sondern nur CreateObjectRef eine NullReferenzException wirft
			using (var gS = this.panelFarbvorschau.CreateGraphics().FromGDI()) {
				gS.DrawImage(bmp, panelPoint);
			}
			bmp.Dispose();
			framepen.Dispose();
			pen1.Dispose();
		}

		/// <summary>
		/// Writes the chosen colour straight into the held Restklasse and repaints; values that are
		/// not a Brush are ignored.
		/// </summary>
		private void settingsGridItemFarbeRestklasse_PropertyValueChanged(object sender, System.EventArgs e) {
			var tmp = this.settingsGridItemFarbeRestklasse.PropertyValue as BriveVik.Drawing.Brush;
			if (tmp == null)
				return;
			m_klassifizierung.Restklasse.farbe = tmp;
			this.panelFarbvorschau.Invalidate();
		}

		private void mnuCopyKlassifizierung_Click(object sender, System.EventArgs e) {
			this.CopyKlassifizierung();
		}
		/// <summary>
		/// Builds a discrete classification from the distinct item values ordered by their string
		/// form, gives each class the colour and symbol size the current Klassifizierung yields for
		/// its lower bound, derives the gradient from those settings and copies the result for the
		/// edited feature.
		/// </summary>
		private void CopyKlassifizierung() {
			BriveVik.Classify.Klassifizierung klass = new Klassifizierung();
			var daten = this.m_daten.Cast<object>().OrderBy((x) => x == null ? null : x.ToString()).Distinct();
			klass.GenDiskret(daten);

			var zwfarbverlauf = new Verlauf<BriveVik.Drawing.Color>();
			var zwsymbolsizeverlauf = new Verlauf<double>();


			// Ich generiere die ExportKlassifizierung nochmal ohne Lücken, damit der effektive Verlauf nicht Bereiche mit Lücken entahlten, deren
			// Mitte mit einem Stützpunkt belegt wird. Das kann bei Nutzer eine falsche Intensitätsdynamik suggerien.

			foreach (var item in klass.Klassen) {
				item.farbe = Klassifizierung.Analyse(item.von).farbe;
				item.Symbolsize = Klassifizierung.Analyse(item.von).Symbolsize;
			}

			Helper.EffektiverVerlauf.SetCurrentSettingsAsVerlauf(klass);
			Classify.WinForms.UI.EditCtrlCommands.CmdCopyKlassifizierung.CopyToClipbrd(klass, m_editedFeature);
		}
		/// <summary>
		/// Inverse of the tick's layout: at panel width 200 with 6 columns a cell is 33 by 19 px,
		/// so point (70, 40) gives column 2, row 2, index 14. Points right of the last full column
		/// and indices past the end give null; gaps count to the cell left of or above them.
		/// </summary>
		private object GetDatenZuMaus(BriveVik.Drawing.Point pt) {
			if (m_daten == null)
				return null;
			int abstand = System.Math.Max(2, FarbfeldHeight / 5);
			int breite = panelFarbvorschau.Width / AnzahlFarbspalten;
			int höhe = FarbfeldHeight + abstand;
			if (pt.X >= AnzahlFarbspalten * breite)
				return null;
			int farbspalte = pt.X / breite;
			int farbzeile = pt.Y / höhe;
			if (farbzeile < 0 || farbspalte < 0)
				return null;
			int index = (farbzeile * AnzahlFarbspalten + farbspalte);

			var farbe = m_daten.Cast<object>().Skip(index).FirstOrDefault();
			return farbe;
		}

		private void panelFarbvorschau_MouseHover(object sender, System.EventArgs e) {
		}
		/// <summary>
		/// Strings are shown unchanged; numeric values are read as OLE colours and shown with their
		/// RGB parts and HTML form; anything else, or a failed Int32 conversion, gives null.
		/// </summary>
		private static string GetExplainigTooltipText(object wert) {
			if (wert is string)
				return wert.ToString();
			if (wert is System.IConvertible && wert.GetType().IsNumericType()) {
				try {
					System.Int32 zahl = System.Convert.ToInt32(wert);
					var farbe2 = BriveVik.Drawing.ColorTranslator.FromOle(zahl);
					string styxx = string.Format("{0}\nRGB=({1},{2},{3})\nHTML={4}", wert, farbe2.R, farbe2.G, farbe2.B, BriveVik.Drawing.ColorTranslator.ToHtml(farbe2));
					return styxx;
				}
				catch (Exception) {
					return null;
				}
			}
			else {
				return null;
			}
		}

		/// <summary>
		/// The tooltip sits 3 px right of and 13 px above the cursor and is only shown when its
		/// text differs from the tooltip's current text; positions without an item hide it.
		/// </summary>
		private void panelFarbvorschau_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
			var farbe = GetDatenZuMaus(e.Location.FromGDI());
			if (farbe == null) {
				toolTip1.Hide(this.panelFarbvorschau);
				return;
			}

			var styly = toolTip1.GetToolTip(this.panelFarbvorschau);
			var styxx = GetExplainigTooltipText(farbe);

			var pt = e.Location;
			pt.Offset(3, -13);

			if (styly != styxx)
				toolTip1.Show(styxx, this.panelFarbvorschau, pt);
		}

		private void panelFarbvorschau_MouseLeave(object sender, System.EventArgs e) {
		}

		private void toolTip1_Popup(object sender, System.Windows.Forms.PopupEventArgs e) {
		}
	}
}
