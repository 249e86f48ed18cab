using System;
using System.ComponentModel;
using System.Linq;

using BriveVik.Common.Controls.Boxes;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.TypeEditors.Controls {
	/// <summary>
	/// ComboBox zum Auswählen des Füllmusters
	/// </summary>
	[ToolboxItem(false)]
	public class MusterCombo : ComboBoxPlus {
		/// <summary>
		/// Konstruktor
		/// </summary>
		public MusterCombo() {
			InitializeComponent();

			// Array der erlaubten Füllmuster holen
			Array values = Enum.GetValues(typeof(HatchStyle));

			Items.Clear();
			// In die Combobox eintragen
			foreach (Object v in values) {
				Items.Add(v);
			}

			// Erster Eintrag ist Standard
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

		/// <summary>
		/// Gibt die Höhe des Dropdown-Bereichs an
		/// </summary>
		[Category("Behavior"), DefaultValue(228)]
		public int DrowDownHeight {
			get {
				return DropDownHeight;
			}
			set {
				DropDownHeight = value;
			}
		}

		/// <summary>
		/// Gibt an, ob die Steuerung beim Einblenden der Dropdown an die Itemgröße angepasst wird
		/// </summary>
		[Category("Behavior"), DefaultValue(false)]
		public new bool IntegralHeight {
			get {
				return base.IntegralHeight;
			}
			set {
				base.IntegralHeight = value;
			}
		}

		/// <summary>
		/// Gibt an wie die Einträge in der Combobox gezeichnet werden sollen
		/// </summary>
		[Category("Behavior"), DefaultValue(DrawMode.OwnerDrawFixed), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new DrawMode DrawMode {
			get {
				return base.DrawMode;
			}
			set {
				base.DrawMode = value;
			}
		}

		/// <summary>
		/// Gibt die Höhe der einzelnen Items in der Combobox an
		/// </summary>
		[Category("Behavior"), DefaultValue(45)]
		public new int ItemHeight {
			get {
				return base.ItemHeight;
			}
			set {
				base.ItemHeight = value;
			}
		}

		/// <summary>
		/// Gibt die Art des Comboboxstils an
		/// </summary>
		[DefaultValue(ComboBoxStyle.DropDownList)]
		public new ComboBoxStyle DropDownStyle {
			get {
				return base.DropDownStyle;
			}
			set {
				base.DropDownStyle = value;
			}
		}

		#region Vom Komponentendesigner generierter Code

		private void InitializeComponent() {
			this.SuspendLayout();

			// ----- Properities der Komponente initialisieren -----
			this.DrawMode = DrawMode.OwnerDrawFixed;
			this.DropDownHeight = 228;
			this.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.IntegralHeight = false;
			this.ItemHeight = 45;
			this.Size = new Size(121, 51);
			// -----------------------------------------------------

			// Ereignis-Handler zu zeichnen der Comboboxeinträge
			this.DrawItem += new DrawItemEventHandler(MusterCombo_DrawItem);

			this.ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// EventHandler der einen Eintrag in der Combobox malt
		/// </summary>
		private void MusterCombo_DrawItem(object sender, DrawItemEventArgs e) {
			if (e.Index < 0)
				return;

			HatchStyle hs = (HatchStyle) this.Items[e.Index];   // Item holen!
			HatchBrush hatchBrush = new HatchBrush(hs, Color.Black, Color.White);

			Rectangle rect = e.Bounds;
			Rectangle rect2 = new Rectangle(rect.Left + 2, rect.Top + 2, rect.Width - 4, rect.Height - 4);

			// Muster zeichnen
			e.Graphics.FillRectangle(hatchBrush, rect2);
			hatchBrush.Dispose();

			// Umrandung zeichnen
			e.Graphics.DrawRectangle(Pens.Black, rect2);
		}
	}//class
}
