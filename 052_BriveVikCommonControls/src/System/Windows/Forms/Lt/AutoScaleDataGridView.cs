using System.Drawing;

namespace System.Windows.Forms.Lt
{
	/// <summary>
	/// A DataGridView that follows the scaling of its form: when the form scales (font or DPI),
	/// the row height, the header height and the column widths scale with it, which the plain
	/// DataGridView leaves at their designer values.
	/// </summary>
	public class AutoScaleDataGridView : DataGridView
	{
		/// <summary>
		/// Whether the row template height scales too; off keeps the designer row height.
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		public bool AutoScaleRows { get; set; } = true;

		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			base.ScaleControl(factor, specified);

			if (factor.Height != 1F && (specified & BoundsSpecified.Height) != 0)
			{
				if (AutoScaleRows)
					RowTemplate.Height = (int)Math.Round(RowTemplate.Height * factor.Height);
				if (ColumnHeadersHeightSizeMode != DataGridViewColumnHeadersHeightSizeMode.AutoSize)
					ColumnHeadersHeight = Math.Max(4, (int)Math.Round(ColumnHeadersHeight * factor.Height));
			}

			if (factor.Width != 1F && (specified & BoundsSpecified.Width) != 0)
			{
				if (RowHeadersWidthSizeMode == DataGridViewRowHeadersWidthSizeMode.EnableResizing
					|| RowHeadersWidthSizeMode == DataGridViewRowHeadersWidthSizeMode.DisableResizing)
					RowHeadersWidth = Math.Max(4, (int)Math.Round(RowHeadersWidth * factor.Width));
				foreach (DataGridViewColumn column in Columns)
					column.Width = Math.Max(column.MinimumWidth, (int)Math.Round(column.Width * factor.Width));
			}
		}
	}
}
