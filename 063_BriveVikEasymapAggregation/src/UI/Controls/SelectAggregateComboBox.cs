/*
 * Combo box listing the current district keys of an aggregation structure, sorted with
 * LTGeneralKeyComparer. Each item is drawn with a small swatch of its element's fill and labelled
 * with the element's ToString. AllowSelectNew switches between a freely editable box and a pure
 * list. The list is filled only when Struktur is set and does not follow later changes to the
 * structure.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Controls.Localization;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Easymap.Aggregation.UI.Controls
{
	public class SelectAggregateComboBox : ImageComboBox
	{
		private bool m_bAllowSelectNew = false;

		private Maps.Aggregation.Physical.AggregationStructure m_struktur;

		private IContainer components;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextNeu;
		#region Eigenschaften
		public bool AllowSelectNew
		{
			get
			{
				return m_bAllowSelectNew;
			}
			set
			{
				m_bAllowSelectNew = value;

                // DropDown lets the user type a key not in the list; DropDownList allows only
                // listed keys.
                if (m_bAllowSelectNew)
                    DropDownStyle = ComboBoxStyle.DropDown;
                else
                    DropDownStyle = ComboBoxStyle.DropDownList;
			}
		}

		public Maps.Aggregation.Physical.AggregationStructure Struktur
		{
			get
			{
				return m_struktur;
			}
			set
			{
				m_struktur = value;

				// Items are cleared before the null check, so setting null leaves an empty list.
				Items.Clear();
				if (value == null)
					return;

				foreach (object key in this.Struktur.CurrentDistrictKeys.Cast<object>().OrderBy(o => o, Common.Comparison.LTGeneralKeyComparer.Instance))
				{
					Items.Add(key);
				}
			}
		}
		#endregion

		public SelectAggregateComboBox()
		{
			InitializeComponent();

			this.ImageRequested += new BriveVik.Common.Controls.Boxes.ImageComboBox.RequestImageDelegate(SelectAggregateComboBox_ImageRequested);
			this.TextRequested += new BriveVik.Common.Controls.Boxes.ImageComboBox.RequestTextDelegate(SelectAggregateComboBox_TextRequested);
		}

		private void SelectAggregateComboBox_ImageRequested(object sender, object item, BriveVik.Drawing.Size preferredSize, out BriveVik.Drawing.IImage image)
		{
			image = null;

			// Items whose element is missing or not an AggregationStructureElement keep a null
			// image.
			Maps.Aggregation.Elements.AggregationStructureElement ase = Struktur?.Elements[item] as Maps.Aggregation.Elements.AggregationStructureElement;
			if (ase == null)
				return;

			var bm = BriveVik.Drawing.Winforms.WinformsFactory.Default.CreateBitmap(preferredSize.Width, preferredSize.Height);
			using (var g = bm.CreateGraphics())
			{
				g.Clear(this.BackColor.FromGDI());
				BriveVik.Drawing.Rectangle r = new BriveVik.Drawing.Rectangle(BriveVik.Drawing.Point.Empty, preferredSize);
				// The rectangle is inset by 2 pixels on each side: a 16×16 request gives a 12×12
				// box at (2, 2).
				r.Inflate(-2, -2);

				// The fill is drawn only when one exists, while the outline in the foreground
				// colour is always drawn with a zero-width pen.
				if (ase.PropFill != null)
					g.FillRectangle(ase.PropFill, r);
				g.DrawRectangle(new BriveVik.Drawing.Pen(this.ForeColor.FromGDI(), 0f), r);
			}
			image = bm;
		}

		private void SelectAggregateComboBox_TextRequested(object sender, object item, ref string text)
		{
			// Without a matching element the text is left as it was passed in.
			Maps.Aggregation.Elements.AggregationStructureElement ase = Struktur?.Elements[item] as Maps.Aggregation.Elements.AggregationStructureElement;
			if (ase == null)
				return;

			text = ase.ToString();
		}

		/// <summary> 
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectAggregateComboBox));
			this.localizedTextNeu = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.SuspendLayout();
			// 
			// localizedTextNeu
			// 
			resources.ApplyResources(this.localizedTextNeu, "localizedTextNeu");
			// 
			// SelectAggregateComboBox
			// 
			resources.ApplyResources(this, "$this");
			this.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.ResumeLayout(false);
		}

		#endregion
	}
}
