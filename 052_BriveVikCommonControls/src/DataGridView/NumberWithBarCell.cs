/*
 * Shows a numeric grid cell as its formatted text drawn over a horizontal gradient bar, with an
 * optional percentage of the column maximum added to the text. The owning column holds every
 * setting: the type converter, maximum, negative minimum, colours and the percent flag. The cell
 * reads that column on each formatting and paint call, so column changes take effect on the next
 * repaint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.DataGridView;

using Graphics = System.Drawing.Graphics;
using TypeConverter = System.ComponentModel.TypeConverter;

internal class NumberWithBarCell : DataGridViewTextBoxCell
{
    /// <summary>
    /// Looked up again on every access, so it is null when the cell is outside a grid or its column
    /// is not a NumberWithBarColumn.
    /// </summary>
    NumberWithBarColumn? NumberWithBarColumn => this.DataGridView?.Columns[ColumnIndex] as NumberWithBarColumn;

    protected override object? GetFormattedValue(object? value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter? valueTypeConverter, TypeConverter? formattedValueTypeConverter, DataGridViewDataErrorContexts context)
    {
        TypeConverter? typeConverter = NumberWithBarColumn?.TypeConverter;
        // When the column's converter cannot read the value's type, null is passed instead, so the
        // base method uses its own conversion rather than the column's converter.
        if (typeConverter != null && value != null && !typeConverter.CanConvertFrom(value.GetType()))
        {
            typeConverter = null;
        }
        object? formattedValue = base.GetFormattedValue(value, rowIndex, ref cellStyle, typeConverter, typeConverter, context);
        if (formattedValue is string && NumberWithBarColumn != null && NumberWithBarColumn.AppendPercentValue && NumberWithBarColumn.AppendPercentValue)
        {
            string formattedText = (string)formattedValue;
            // With Maximum 100 and a value of 30, this adds " (30.0%)" using current-culture
            // formatting; no text is added when Maximum is zero or negative or the value is not
            // numeric.
            if (NumberWithBarColumn.Maximum > 0.0 && BriveVik.Common.Conversion.LTConvert.TryToDouble(value, out double valVal))
            {
                double percent = valVal * 100.0 / NumberWithBarColumn.Maximum;
                string percentText = string.Format(" ({0:0.0}%)", percent);
                formattedText += percentText;
                formattedValue = formattedText;
            }
        }
        return formattedValue;
    }

    protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object? value, object? formattedValue, string? errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle? advancedBorderStyle, DataGridViewPaintParts paintParts)
    {
        if (NumberWithBarColumn == null)
            throw new InvalidOperationException();

        double max = NumberWithBarColumn.Maximum;
        double minNegative = NumberWithBarColumn.NegativeMinimum;
        double range = max - minNegative;
        // Fraction of the cell width to the left of zero; with Maximum 100 and NegativeMinimum
        // -50, range is 150 and zero sits one third into the cell.
        double negativeBarSpaceRelative = Math.Abs(minNegative) / range;

        double relValue = 0;
        double dblVal = 0;
        if (range > 0 && BriveVik.Common.Conversion.LTConvert.TryToDouble(value, out dblVal))
        {
            relValue = (double)dblVal / range;
            relValue = Math.Min(1, relValue);
        }

        // Zero when the range is not positive, the value is not numeric, or the value is zero; the
        // cell is then painted as a plain text cell.
        if (relValue == 0)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            return;
        }

        // Painting runs in three passes (background, then the bar, then text and other parts), so
        // the text stays visible on top of the bar.
        DataGridViewPaintParts backgroundParts = DataGridViewPaintParts.Background | DataGridViewPaintParts.ContentBackground | DataGridViewPaintParts.SelectionBackground;
        DataGridViewPaintParts notbackgroundParts = ~backgroundParts;
        backgroundParts &= paintParts;
        notbackgroundParts &= paintParts;

        base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, backgroundParts);

        var barBounds = cellBounds;
        // In a 150-pixel cell with range 150, a value of 30 gives width 30 starting 50 pixels in;
        // -30 gives width -30, which the next step flips to start 20 pixels in.
        barBounds.Width = (int)Math.Round(cellBounds.Width * relValue);
        barBounds.Y += 2;
        barBounds.X += (int)Math.Round(cellBounds.Width * negativeBarSpaceRelative);
        barBounds.Height -= 6;
        if (barBounds.Width < 0)
        {
            barBounds = new Rectangle(barBounds.Left + barBounds.Width, barBounds.Top, -barBounds.Width, barBounds.Height);
        }
        // Keeps even a tiny value visible as a 1-pixel bar.
        barBounds.Width = Math.Max(1, barBounds.Width);
        if (barBounds.Height > 0 && barBounds.Width > 0)
        {
            // Angle 0 gives a left-to-right gradient; negative bars swap the start and end roles.
            Color lowColor = dblVal >= 0 ? NumberWithBarColumn.BarGradientStartColor : NumberWithBarColumn.BarNegativeGradientEndColor;
            Color topColor = dblVal >= 0 ? NumberWithBarColumn.BarGradientEndColor : NumberWithBarColumn.BarNegativeGradientStartColor;
            using (var brush = new LinearGradientBrush(barBounds, lowColor, topColor, angle: 0))
            {
                graphics.FillRectangle(brush, barBounds);
            }
            Color borderColor = dblVal >= 0 ? NumberWithBarColumn.BarBorderColor : NumberWithBarColumn.BarNegativeBorderColor;
            // A fully transparent border colour turns the outline off.
            if (borderColor.A > 0)
            {
                using (var pen = new Pen(borderColor, 0f))
                    graphics.DrawRectangle(pen, barBounds);
            }
        }
        
        base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, notbackgroundParts);
    }
}
