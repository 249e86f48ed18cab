using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Easymap.Controls.GridControl.Filter;

namespace BriveVik.Easymap.Controls.GridControl.ColumnHeaderContextMenu
{
	/// <summary>
	/// Dialog zur Eingabe eines benutzerdefinierten Textfilters für eine Spalte.
	/// </summary>
	public partial class DlgTextUserFilter : Form
	{
		/// <summary>
		/// Erzeugt ein neues <see cref="BriveVik.Easymap.Controls.GridControl.ColumnHeaderContextMenu.DlgTextUserFilter"/>.
		/// </summary>
		public DlgTextUserFilter()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Liefert das zugrundeliegende <see cref="ColumnHeaderContextMenu.ColumnHeaderContextMenuStrip"/>.
		/// </summary>
		public ColumnHeaderContextMenuStrip ColumnHeaderContextMenuStrip { get; set; }

		/// <summary>
		/// Gibt den Filter an, der für die Filterung verwendet wird.
		/// </summary>
		public ColumnTextFilter Filter { get; set; }

		/// <summary>
		/// Gibt die Liste aller im Grid vorkommenden Werten der betreffenden Spalte an. Wird benötigt,
		/// wenn das angezeigte Textfeld ComboBox-Funktionalität bekommid soll.
		/// </summary>
		public List<object> DistinctWerte { get; set; }







		#region Event-Handler

		/// <summary>
		/// Lädt die Steuerelemente.
		/// <remarks>
		/// Enthält Code, der beim Laden des <see cref="DlgTextUserFilter"/> ausgeführt wird.
		/// </remarks>
		/// </summary>
		private void DlgUserFilter_Load(object sender, EventArgs e)
		{
			// Filter and ColumnHeaderContextMenuStrip must be set before the dialog is shown,
			// because both are read here without a null check.
			lblColumn.Text = ColumnHeaderContextMenuStrip.CurrentGridColumn.Caption;

			TextFilterTypeConverter testFilterTypeConverter = new TextFilterTypeConverter();

			//Typ 1 einfüllen
            cmbType1.Items.Clear();
			foreach (TextFilterType t in testFilterTypeConverter.GetStandardValues())
			{
				cmbType1.Items.Add(testFilterTypeConverter.ConvertToString(t));
			}
			cmbType1.Text = testFilterTypeConverter.ConvertToString(Filter.TextFilterType1);

			//Typ 2 einfüllen
			cmbType2.Items.Clear();
			foreach (TextFilterType t in testFilterTypeConverter.GetStandardValues())
			{
				cmbType2.Items.Add(testFilterTypeConverter.ConvertToString(t));
			}
			cmbType2.Text = testFilterTypeConverter.ConvertToString(Filter.TextFilterType2);



			//Werte-Comboboxes zum Füllen vorbereiten
			var typeConverter = ColumnHeaderContextMenuStrip.CurrentGridColumn.TypeConverter;
			var strItems = new List<string>();
			cmbValue1.Items.Clear();
			cmbValue2.Items.Clear();
			if (Filter.And)
				radioUnd.Checked = true;
			else
				radioOder.Checked = true;


			cmbValue1.Text = Filter.StringValue1;
			cmbValue2.Text = Filter.StringValue2;
			// Filling the value lists is deferred so that the dialog appears first; the values are
			// added after loading.
			BriveVik.Common.Deferrer.EnqueueDeferredAction(() => {
				LoadComboboxes();
			}, Common.Deferrer.Priority.Load);
		}

		private void LoadComboboxes()
		{
			// The deferred call can run after the dialog has closed, so it stops once the dialog
			// or the column is gone.
			if (IsDisposed || ColumnHeaderContextMenuStrip == null || ColumnHeaderContextMenuStrip.CurrentGridColumn == null)
				return;
			using (new BriveVik.Common.WaitCursor())
			{
				var typeConverter = ColumnHeaderContextMenuStrip.CurrentGridColumn.TypeConverter;
				cmbValue1.BeginUpdate();
				cmbValue2.BeginUpdate();
				try
				{
					// The leading empty item lets the user clear a value from the drop-down list.
					cmbValue1.Items.Add("");
					cmbValue2.Items.Add("");
					// Above this count no values are offered and only free text can be typed.
					if (DistinctWerte != null && DistinctWerte.Count <= 1024 * 32 - 203)
					{
						foreach (var o in DistinctWerte)
						{
							string text = typeConverter.ConvertToString(o);
							// Empty texts are skipped here because the single empty item is
							// already added above.
							if (!string.IsNullOrEmpty(text))
							{
								cmbValue1.Items.Add(text);
								cmbValue2.Items.Add(text);
							}
						}
					}
				}
				finally
				{
					cmbValue1.EndUpdate();
					cmbValue2.EndUpdate();
				}
			}

		}

		/// <summary>
		/// Übernimmt die Steuerelement-Einstellungen in <see cref="Filter"/>
		/// </summary>
		private void btnOk_Click(object sender, EventArgs e)
		{
			ColumnTextFilter lst = new ColumnTextFilter();
			TextFilterTypeConverter testFilterTypeConverter = new TextFilterTypeConverter();
			lst.TextFilterType1 = (TextFilterType)testFilterTypeConverter.ConvertFromString(cmbType1.Text);
			lst.TextFilterType2 = (TextFilterType)testFilterTypeConverter.ConvertFromString(cmbType2.Text);
			lst.And = radioUnd.Checked;
			lst.StringValue1 = cmbValue1.Text;
			lst.StringValue2 = cmbValue2.Text;


			//Wenn ein Kriterium leer ist, darf es gar nicht anwendet werden.
			if (string.IsNullOrEmpty(lst.StringValue1))
				lst.TextFilterType1 = TextFilterType.None;
			// A condition with no value is switched off, so an And link with one empty value
			// filters by the other condition alone.
			if (string.IsNullOrEmpty(lst.StringValue2))
				lst.TextFilterType2 = TextFilterType.None;


			//Abbrechen, falls alles none ist, da leerer Filter eh nix bringt.
			if (lst.TextFilterType1 == TextFilterType.None &&
				lst.TextFilterType2 == TextFilterType.None)
			{
				MessageBox.Show(this, GridControl_Resources.ErrKriterium, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
				// Resetting DialogResult keeps the dialog open, because the OK button would
				// otherwise close it.
				this.DialogResult = DialogResult.None;
				return;

			}
			// Filter is replaced only when at least one condition has a value; on cancel it keeps
			// its incoming value.
			Filter = lst;
		}

		#endregion
	}
}
