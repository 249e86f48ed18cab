using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Controls.ColorEditors;
using BriveVik.Common.Controls.Forms;
using BriveVik.Common.Controls.TypeEditors.BorderTypeEditor.Controls;
using BriveVik.Common.Controls.TypeEditors.BrushEditor;
using BriveVik.Common.Controls.TypeEditors.Services;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.TypeEditors.Controls {
	/// <summary>
	/// ComboBox zur Auswahl einer Farbe
	/// </summary>
	[ToolboxItem(false)]
	public partial class SolidColorPickerCombo : ComboBoxPlus {
		#region Private Felder
		/// <summary>
		/// Placeholder item so the list has an entry to draw; DrawItem ignores it and always paints
		/// m_farbe.
		/// </summary>
		private Object dummy = System.Drawing.Color.White;           // Platzhalter für ein Item
		private BriveVik.Drawing.Color m_farbe = BriveVik.Drawing.Color.Red;  // Farbe

		// Gibt an ob transparente Farben erlaubt sind
		private bool m_bAllowTransparent = true;
		#endregion

		/// <summary>
		/// Konstruktor
		/// </summary>
		public SolidColorPickerCombo() {
			InitializeComponent();

			// Dummy einfügen
			Items.Add(dummy);
		}

		/// <summary>
		/// Gibt die Itemliste der Combobox zurück
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new ObjectCollection Items {
			get {
				return base.Items;
			}
		}

		/// <summary>
		/// Event tritt auf wenn eine neue Farbe ausgewählt wurde
		/// </summary>
		public event EventHandler ColorChanged;

		#region Öffentliche Eigenschaften
		/// <summary>
		/// Gibt die Farbe zurück
		/// </summary>
		public BriveVik.Drawing.Color Color {
			get {
				return m_farbe;
			}
			set {
				// With transparency off, alpha is forced to 255 before the comparison, so a
				// semi-transparent value is stored opaque and raises ColorChanged only if that
				// opaque colour differs.
				BriveVik.Drawing.Color f = m_bAllowTransparent ? value : BriveVik.Drawing.Color.FromArgb(255, value);

				// An equal colour returns here, so there is no repaint and no ColorChanged.
				if (m_farbe == f)
					return;

				m_farbe = f;
				this.Refresh();

				if (ColorChanged != null)
					ColorChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gibt an ob transparente Farben erlaubt sind oder nicht
		/// </summary>
		public bool AllowTransparent {
			get {
				return m_bAllowTransparent;
			}
			set {
				// Only later Color assignments and the next picker are affected; the current
				// colour keeps its alpha.
				m_bAllowTransparent = value;
			}
		}
		#endregion

		/// <summary>
		/// Malt ein Item in der Combobox, das Item ist auch Mittel um die Bildfläche
		/// anzuzeigen
		/// </summary>
		private void SolidColorPickerCombo_DrawItem(object sender, DrawItemEventArgs e) {
			// White goes first so a partly transparent colour is shown over white.
			e.Graphics.FillRectangle(Brushes.White, e.Bounds);
			using (var brush = new System.Drawing.SolidBrush(m_farbe.ToGDI()))
				e.Graphics.FillRectangle(brush, e.Bounds);
		}

		/// <summary>
		/// Windowsformsdesignerhilfsmethode -
		/// bitte kopieren Sie diese nicht in den Code-Editor!
		/// </summary>
		private void InitializeComponent() {
			this.SuspendLayout();

			// Eigene Eigenschaften der Steuerung initialisieren
			this.DrawMode = DrawMode.OwnerDrawFixed;
			this.DropDownStyle = ComboBoxStyle.DropDownList;

			// Ereignishandler für das bemalen des Comboboxelementes der
			// Steuerung hinzufügen
			this.DrawItem += new DrawItemEventHandler(SolidColorPickerCombo_DrawItem);
			this.DropDown += new EventHandler(SolidColorPickerCombo_DropDown);

			this.ResumeLayout(false);
		}

		/// <summary>
		/// Ressourcen der Steuerung freigeben
		/// </summary>
		protected override void Dispose(bool disposing) {
			this.ColorChanged = null;

			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Changement of height when clicking on ddbutton

		protected void CloseDropDown() {
			if (this.InvokeRequired) {
				this.Invoke(new noparamDelegate(CloseDropDown));
				return;
			}
			try {
				this.DroppedDown = false;
			} catch {
			}
		}

		private void SolidColorPickerCombo_DropDown(object sender, EventArgs e) {
			var modalcolorpicker = new SolidColorPicker();
			modalcolorpicker.BackColor = System.Drawing.SystemColors.Window;

			if (m_bAllowTransparent)
				modalcolorpicker.AllowedBrushTypes = BriveVik.Common.Graphics.BrushTypes.TransparentBrushSelector;
			else
				modalcolorpicker.AllowedBrushTypes = BriveVik.Common.Graphics.BrushTypes.Solid;

			modalcolorpicker.Color = this.Color;

			var screenrect = RectangleToScreen(ClientRectangle);

			var dropDownService = new ControlBasedWindowsFormsEditorService(this, ClientRectangle);
			// Stays true unless ColorPicked fires, so closing the picker any other way keeps the
			// old colour.
			bool cancelled = true;
			modalcolorpicker.ColorPicked += (_s, _e) => {
				cancelled = false;
				dropDownService.CloseDropDown();
			};

			// The code after this relies on the call returning only once the picker has closed.
			dropDownService.DropDownControl(modalcolorpicker);
			this.DropDownHeight = 1;

			if (!cancelled) {
				Color = modalcolorpicker.Color;
			}

			modalcolorpicker.Dispose();
			// The native list is closed on idle, after this DropDown handler has returned.
			Deferrer.EnqueueDeferredAction(() => {
				this.DroppedDown = false;
			}, Deferrer.Priority.Idle);
		}
		#endregion
	}//class
}
