/*
 * Grid column handler for brush values. The static constructor registers it as the default handler
 * for Brush and EditableBrush columns. OnDrawCell paints a preview of the brush inside each cell,
 * and the ellipsis button opens a brush editor whose result is written to every selected row.
 * Attach and Detach set and clear that button according to the column's read-only state.
 */
using C1.Win.C1FlexGrid;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Drawing.Drawing2D;
using System.ComponentModel;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.Controls.TypeEditors.Forms;
using Color = BriveVik.Drawing.Color;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Graphics;
using BriveVik.Data.Common;

namespace BriveVik.Easymap.Controls.GridControl
{
	public class BrushColumnHandler : GridColumnHandler
	{
		static BrushColumnHandler()
		{
			RegisterDefaultColumnHandler(typeof(Brush), typeof(BrushColumnHandler));
			RegisterDefaultColumnHandler(typeof(BriveVik.Common.Graphics.EditableBrush), typeof(BrushColumnHandler));
		}

		BrushRGBTypeConverter m_TypeConverter = new BrushRGBTypeConverter();

		public BrushColumnHandler()
		{
		}

		#region ToString
		public override string ToString()
		{
			return GridControl_Resources.Fuellung;
		}
		#endregion

		public override void Attach(GridColumn col)
		{
			base.Attach(col);
			// The "..." combo list shows an ellipsis button, which OnButtonClick answers;
			// read-only columns get neither the button nor editing.
			col.FlexGridColumn.ComboList = col.ReadOnly ? "" : "...";
			col.FlexGridColumn.AllowEditing = !col.ReadOnly;
		}

		public override void Detach()
		{
			m_GridCol.FlexGridColumn.ComboList = "";
			base.Detach();
		}

		public override void AutoSizeColumn(bool fast)
		{
			C1.Win.C1FlexGrid.Column gridCol = m_GridCol.FlexGridColumn;
			System.Drawing.SizeF size = System.Drawing.SizeF.Empty;

			using (System.Drawing.Graphics g = m_GridCol.FlexGrid.CreateGraphics())
			{
				size = g.MeasureString(gridCol.Caption, gridCol.StyleFixedDisplay.Font);
			}
			if (size.Width < 50)
				size.Width = 50;

			size.Width += (float)AutoSizeExtraWidth;

			gridCol.Width = (int)size.Width;
		}

		/// <summary>
		/// Values shown as text go through BrushRGBTypeConverter instead of the base formatting.
		/// </summary>
		public override string GetDisplayText(int col, int row)
		{
			if (m_TypeConverter != null)
				return m_TypeConverter.ConvertToString(m_GridCol.FlexGrid.GetData(row, col));
			else
				return base.GetDisplayText(col, row);
		}

		protected override void OnDrawCell(object sender, GetValueEventArgs val, OwnerDrawCellEventArgs e)
		{
			SetOwnerDrawCellDefaults(e);

			C1FlexGrid gd = m_GridCol.FlexGrid;
			bool selected = gd.Rows[e.Row].Selected;

			// Selected rows are filled with the control's selection color instead of the normal
			// cell background.
			if (selected)
			{
				using (System.Drawing.SolidBrush b = new System.Drawing.SolidBrush(m_GridCol.GridControl.SelectedRowBackgroundColor))
				{
					e.Graphics.FillRectangle(b, e.Bounds);
				}
			}
			else
				e.DrawCell(DrawCellFlags.Background);

			e.DrawCell(DrawCellFlags.Border);

			System.Drawing.Rectangle r = e.Bounds;
			r.Inflate(-3, -3);

			Brush b2 = null;
			if(val.Value is BriveVik.Common.Graphics.EditableBrush)
				b2 = (BriveVik.Common.Graphics.EditableBrush)val.Value;
			else if (val.Value is Brush)
				b2 = (Brush)val.Value;
			if (b2 != null)
			{
				using (PrepareBrushInplaceScope s = new PrepareBrushInplaceScope(b2))
				{
					s.PrepareForDrawing(e.Graphics.FromGDI(), r.FromGDI());
					// The white fill underneath makes transparent parts of the brush show against
					// white.
					e.Graphics.FillRectangle(System.Drawing.Brushes.White, r);
					e.Graphics.FillRectangle(s.Brush.ToGDI(true), r);

					if (b2 is SolidBrush)
					{
						// A solid brush with alpha 0 is painted over with white again, so a fully
						// transparent colour shows as a plain white cell.
						if (((SolidBrush)b2).Color.A == 0x00)
						{
							//bei Vollfarbe nur eine weisse Zelle darstellen
							e.Graphics.FillRectangle(System.Drawing.Brushes.White, r);
						}
					}
				}
			}
		}

		protected override void OnButtonClick(object sender, GetValueEventArgs val, RowColEventArgs e)
		{
			C1FlexGrid gd = m_GridCol.FlexGrid;

			using (BrushEditForm frm = new BrushEditForm())
			{
			if (val.Value is BriveVik.Common.Graphics.EditableBrush)
				frm.Pinsel = (BriveVik.Common.Graphics.EditableBrush)val.Value;
			else
				frm.Pinsel = val.Value as Brush;

			if (frm.ShowDialog(gd) == System.Windows.Forms.DialogResult.OK)
			{
				Brush b = null;
				// The edited brush is cloned once, so all selected rows receive that same new
				// instance; if the editor returns no brush, null is written to every selected row.
				if (frm.Pinsel != null)
					b = (Brush)frm.Pinsel.Clone();

				// BeginSetData is paired with EndSetData in the outer finally, so it is closed
				// even if SetData throws.
				m_GridCol.GridControl.BeginSetData();
				try
				{
					m_GridCol.GridControl.BlockNextSelectionUpdate = true;

					IDataSource src = m_GridCol.GridControl.Filter;
					// While a new row is being added, the batch update is skipped and each value
					// is set on its own.
					bool newRowIndex = src.AddNewRowIndex > -1;
					if (!newRowIndex) src.BeginDataBatchUpdate();
					try
					{
						foreach (int idx in m_GridCol.GridControl.SelectedRowIndizies)
						{
							if (val.Value is BriveVik.Common.Graphics.EditableBrush)
								gd.SetData(idx, e.Col, (BriveVik.Common.Graphics.EditableBrush)b);
							else
								gd.SetData(idx, e.Col, b);
						}
					}
					finally
					{
						if (!newRowIndex) src.EndDataBatchUpdate();
					}
				}
				finally
				{
					m_GridCol.GridControl.EndSetData();
				}
			}
			}
		}
	}
}
