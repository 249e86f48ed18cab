/*
 * Paints a numeric value as a gradient bar in the value preview, filling a share of the cell width
 * that is proportional to the value out of 100.
 */
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Winforms;
using BriveVik.Drawing;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System;
using Rectangle = System.Drawing.Rectangle;
using ColorTranslator = System.Drawing.ColorTranslator;

namespace BriveVik.Easymap.App.CalculatedData.Score
{
    internal class ProzentbalkenEditor : LTTypeEditor
    {
        #region Public Methods

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            // If the value cannot be converted or drawing fails, the exception is swallowed and
            // the cell stays unpainted.
            try
            {
                float value = Convert.ToSingle(e.Value);
                // For example, a value of 50 in an 80-pixel cell gives a width of 40; the cast
                // truncates toward zero.
                int width = (int)(value / 100 * e.Bounds.Width);
                Rectangle formRectangle = e.Bounds.ToGDI();
                formRectangle.Width = width;

                // A zero-width bar skips creating a brush for an empty rectangle.
                if (width == 0)
                    return;

                // The 90-degree angle runs the gradient from top to bottom between two fixed
                // colours.
                LinearGradientBrush linGrBrush = new LinearGradientBrush(formRectangle, ColorTranslator.FromHtml("#000982"), ColorTranslator.FromHtml("#9399E9"), 90f);
                e.Graphics.FillRectangle(linGrBrush.FromGDI(), formRectangle.FromGDI());
                linGrBrush.Dispose();
            }
            catch (Exception)
            {
            }
        }
        #endregion Public Methods
    }
}
