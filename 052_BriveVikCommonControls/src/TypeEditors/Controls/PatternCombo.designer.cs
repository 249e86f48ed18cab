using System;
using System.ComponentModel;
using System.Linq;

using BriveVik.Common.Controls.Boxes;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace BriveVik.Common.Controls.TypeEditors.Controls {
	/// <summary>
	/// ComboBox zum Auswählen des Striches
	/// </summary>
	[ToolboxItem(false)]
	public class PatternCombo : ComboBoxPlus {
		/// <summary>
		/// Konstruktor
		/// </summary>
		public PatternCombo() {
			InitializeComponent();

			Items.Clear();

			// Strichmuster eintragen
			Items.Add(DashStyle.Solid);
			Items.Add(DashStyle.Dash);
			Items.Add(DashStyle.DashDot);
			Items.Add(DashStyle.DashDotDot);
			Items.Add(DashStyle.Dot);

			// Standardmäßig einen soliden Strich
			this.SelectedIndex = 0;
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

		#region Vom Komponentendesigner generierter Code
		private void InitializeComponent() {
			this.SuspendLayout();

			// Eigene Eigenschaften der Steuerung initialisieren
			this.DrawMode = DrawMode.OwnerDrawFixed;
			this.DropDownStyle = ComboBoxStyle.DropDownList;

			// Strichmuster-Comboboxeinträge auf eigene Malfunktion setzen
			this.DrawItem += new DrawItemEventHandler(PatternCombo_DrawItem);

			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Zeichnet ein Item in der Combobox
		/// </summary>
		private void PatternCombo_DrawItem(object sender, DrawItemEventArgs e) {
			if (e.Index < 0)
				return;

			DashStyle type = (DashStyle) this.Items[e.Index];
			Pen drawPen = new Pen(Color.Black, 3);
			drawPen.DashStyle = type;

			int yPos = e.Bounds.Top + (e.Bounds.Height / 2);
			e.Graphics.DrawLine(drawPen, e.Bounds.Left + 2, yPos, (e.Bounds.Left + e.Bounds.Width) - 2, yPos);
			drawPen.Dispose();
		}
	}//class
}
